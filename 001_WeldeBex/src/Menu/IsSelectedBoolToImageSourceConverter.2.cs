using System;
using System.Globalization;
using Xamarin.Forms;

namespace WeldeBex.Menu
{
    public class IsSelectedBoolToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            // Anything other than a bool, null included, gets no image rather than an exception.
            if (value is bool boolValue)
            {
                return (boolValue) ? ImageSource.FromFile("menubar_checkbox_selected_icon") : ImageSource.FromFile("menubar_checkbox_notselected_icon");
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            // One-way only: a two-way binding would throw here.
            throw new NotSupportedException();
        }
    }
}
