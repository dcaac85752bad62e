/*
 * Maps a boolean binding value to an opacity, 1.0 for true and 0.5 for false. ConvertBack returns
 * the value unchanged. ProvideValue returns the converter itself, so XAML can use it inline
 * without declaring it as a resource.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Converters
{
    class BoolToEnabledOpacityConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter refuses any binding target other than a double, such as Opacity, and
            // fails loudly rather than returning a value of the wrong type.
            if (targetType != typeof(double))
            {
                throw new InvalidOperationException("BoolToEnabledOpacityConverter : the target must be a double");
            }

            // The value is unboxed directly, so a null value throws NullReferenceException and a
            // non-bool value throws InvalidCastException.
            return ((bool)value) ? 1.0 : 0.5;
        }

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
