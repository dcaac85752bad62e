/*
 * Contract to read and set the culture used for localization.
 */
using System.Globalization;

namespace SysaRen.Core.Services.Interfaces
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
