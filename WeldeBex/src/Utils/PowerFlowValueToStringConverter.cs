using System;
using System.Globalization;
using Xamarin.Forms;

namespace WeldeBex.Utils
{
    /// <summary>
    /// Joins a power value and its unit with one decimal, e.g. 2.5 and "kW" give "2.5 kW"; a
    /// missing value gives "--".
    /// </summary>
    public class PowerFlowValueToStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string unit = values?.Length > 1 ? values[1] as string : null;
            string text = values?.Length > 0 && values[0] is float value && !float.IsNaN(value) ? value.ToString("0.0", culture) : "--";
            return string.IsNullOrEmpty(unit) ? text : text + " " + unit;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
