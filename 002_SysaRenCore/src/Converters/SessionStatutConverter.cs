/*
 * Translates two French status strings into localized text through ResxHelper and passes any other
 * string through unchanged.
 */
using System;
using System.Globalization;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Converters
{
    public class SessionStatutConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
           
            string input = (string)value;
            // "Terminée" must match exactly, while "en cours" is compared after ToLower, so "En
            // Cours" also matches. Input must be a non-null string: null throws at ToLower.
            if (input == "Terminée") input = Helpers.ResxHelper.GetString("Completed");
            else if (input.ToLower() == "en cours") input = Helpers.ResxHelper.GetString("InProgress");

            return input;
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
