/*
 * Turns a byte array into an ImageSource; a null value gives null.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Converters
{
    public class StreamToImageSourceConverter : IValueConverter, IMarkupExtension
    {
        /// <summary>
        /// Holds only the latest result and is reset at the start of every call.
        /// </summary>
        private ImageSource _img;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            _img = null;

            if (value != null)
                _img = ImageSource.FromStream(() => new MemoryStream((byte[])value));

            return _img;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
