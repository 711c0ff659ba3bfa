using System;
using System.Globalization;
using Xamarin.Forms;

namespace WeldeBex.il8n
{
    /// <summary>
    /// Translates a bound resource key, the same way as the Translate markup extension.
    /// </summary>
    public class TranslateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new TranslateExtension() { Text = value as string }.ProvideValue(null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
