using System;
using System.Globalization;
using Xamarin.Forms;

namespace WeldeBex.Utils
{
    /// <summary>
    /// Gives the opacity of the dot whose 1-based index is the parameter: full on the active dot,
    /// fading with the distance to it, never below MinOpacity; no dot shows while there is no value
    /// (NaN).
    /// </summary>
    public class FlowOpacityConverter : IValueConverter
    {
        public const double MinOpacity = 0.2;
        public const double FadePerDot = 0.3;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double currentActive = (double)value;
            if (double.IsNaN(currentActive))
                return 0d;
            return Math.Max(MinOpacity, 1 - Math.Abs((int)parameter - currentActive) * FadePerDot);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
