/*
 * Reports whether a bound value holds something: null and empty strings give false, any other
 * value gives true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Converters
{
    public class NullValueBoolConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // The string case comes first, so an empty string is caught before the default branch.
            // "" gives false, "a" gives true, and 0 gives true.
            switch(value)
            {
                case string str:
                    if (string.IsNullOrEmpty(value as string)) return false; else return true;
                case null:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Hands the input back unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

}
