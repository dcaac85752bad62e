/*
 * Maps a bool to an opacity for XAML: true gives 0.5 and false gives 1.0.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SysaRen.Core.Converters
{
    class BoolToEnabledOpacityInvertedConverter : IValueConverter, IMarkupExtension
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a double target is accepted; any other target type throws
            // InvalidOperationException. A non-bool value fails at the cast.
            if (targetType != typeof(double))
                throw new InvalidOperationException("BoolToEnabledOpacityInvertedConverter : the target must be a double");

            return (bool)value ? 0.5 : 1.0;
        }

        /// <summary>
        /// Returns the value unchanged rather than mapping an opacity back to a bool.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        #endregion

        #region IMarkupExtension implementation

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        #endregion
    }
}
