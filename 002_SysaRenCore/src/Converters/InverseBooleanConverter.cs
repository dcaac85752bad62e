/*
 * Negates a bool for XAML bindings: true shows as false and false as true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Converters
{
    public class InverseBooleanConverter : IValueConverter, IMarkupExtension
    {
        #region IValueConverter
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Target must be bool; other targets throw InvalidOperationException, and a non-bool
            // value fails the cast.
            if (targetType != typeof(bool))
                throw new InvalidOperationException("InverseBooleanConverter : the target must be a boolean");

            return !((bool)value);
        }

        /// <summary>
        /// Converting back always throws NotSupportedException, so a TwoWay binding through this
        /// converter fails when it writes.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IMarkupExtension

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        #endregion
    }
}
