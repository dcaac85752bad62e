/*
 * Shifts a 1-based id to a 0-based index and back: id 3 shows as index 2, and index 2 is written
 * back as 3.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Converters
{
    public class IdToIndexConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a boxed int; null or other types fail at the cast.
            int input = (int)value;
            
            input -= 1;
            return input;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int input = (int)value;
            input++;
            return input;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
