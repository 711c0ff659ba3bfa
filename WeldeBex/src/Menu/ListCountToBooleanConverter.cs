/*
 * Turns a bound collection into a boolean that is true only when its item count exceeds a
 * threshold taken from the converter parameter.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace WeldeBex.Menu
{
    internal class ListCountToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var res = value as ICollection;
            // A missing or non-numeric parameter falls back to 1, so a two-item list gives true
            // and a one-item list gives false.
            var threshold = int.TryParse(parameter as string, out int p) ? p : 1;
            // Values that are not an ICollection, including null, always give false.
            return res != null && res.Count > threshold;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
