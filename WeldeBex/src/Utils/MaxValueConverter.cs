using System;
using System.Globalization;
using Xamarin.Forms;

namespace WeldeBex.Utils
{
    /// <summary>
    /// Caps a number at the parameter, 100 by default, e.g. a share of 120% is labelled 100%.
    /// </summary>
    public class MaxValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double max = double.TryParse(parameter as string, NumberStyles.Float, CultureInfo.InvariantCulture, out double p) ? p : 100;
            return Math.Min(System.Convert.ToDouble(value), max);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
