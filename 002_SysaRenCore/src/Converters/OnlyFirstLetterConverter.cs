/*
 * Shows the upper-cased first character of a string, e.g. "abc" becomes "A".
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Converters
{
    public class OnlyFirstLetterConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {


            // A non-string value fails at the cast.
            string s = (string)value;
            // Null or empty input yields an empty string; ToUpper uses the current culture.
            if (string.IsNullOrEmpty(s)) return ""; else return s.Substring(0,1).ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always returns true, regardless of input.
            return true;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
