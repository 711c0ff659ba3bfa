using System;
using System.Globalization;
using Xamarin.Forms;

namespace WeldeBex.Utils
{
    /// <summary>
    /// Hides the label of an untitled part (such as the filler of a doughnut) by making it
    /// transparent.
    /// </summary>
    public class TextBlackOrTransparentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? Color.Transparent : Color.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
