/*
 * Bindable converter that turns a boxed float into its absolute value; anything else, including
 * null or a boxed double, comes back as null, and converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace WeldeBex.Utils
{
    public class AbsoluteValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            float? floatValue = value as float?;
            if (floatValue != null)
            {
                return Math.Abs((float)floatValue);
            }
            return floatValue;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
