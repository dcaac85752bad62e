/*
 * Builds a label from a session code by pulling its digits and its other characters apart, keeping
 * their order within each group.
 */
using System;
using System.Globalization;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Converters
{
    public class SplitBetweenLettersAndDigitsConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // A non-string value fails at the cast, and null throws in the foreach.
            string input = (string)value;
            string letters = "";
            string digits = "";

            // Each char goes to digits if char.IsDigit accepts it, otherwise to letters. E.g.
            // "AB12C3" gives digits "123" and letters "ABC", rendered as "Session : 123 -- " +
            // localized Test + " : ABC".
            foreach (char c in input)
            {
                if (char.IsDigit(c))
                    digits += c;
                else
                    letters += c;
            }

            return "Session : " + digits + " -- " + Helpers.ResxHelper.GetString("Test") + " : " + letters;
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
