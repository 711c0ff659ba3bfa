using System;
using System.Globalization;
using Xamarin.Forms;

namespace WeldeBex.Utils
{
    /// <summary>
    /// With the parameter "true" the result is true for a null value; without a parameter, or with
    /// "false", it is true for a value that is not null.
    /// </summary>
    public class IsNullConverterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool trueWhenNull = bool.TryParse(parameter as string, out bool result) && result;
            return (value == null) == trueWhenNull;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
