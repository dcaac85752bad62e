/*
 * Sets the current thread's culture and UI culture, falling back to the invariant culture for
 * null, and maps the Android default locale to a .NET culture.
 */
using System;
using Java.Util;

using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Droid.Services
{
    public class Localize : ILocalize
    {
        public void SetLocale(System.Globalization.CultureInfo ci)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = ci ?? System.Globalization.CultureInfo.InvariantCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci ?? System.Globalization.CultureInfo.InvariantCulture;
        }
        public System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            // Android locale strings use underscores, so "fr_FR" becomes "fr-FR". Only that exact
            // value returns French; "fr_CA", a null locale or anything else yields the invariant
            // culture.
            var androidLocale = Java.Util.Locale.Default?.ToString().Replace("_", "-");

            if (androidLocale == "fr-FR")
            {
                return new System.Globalization.CultureInfo("fr-FR");
            }
            else
            {
                return System.Globalization.CultureInfo.InvariantCulture;
            }
        }
    }
}
