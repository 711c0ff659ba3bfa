/*
 * Picks one of two embedded indicator images from a bound selection flag, for one-way
 * Xamarin.Forms bindings; converting back is not supported.
 */
using System;
using Xamarin.Forms;

namespace WeldeBex.Menu
{
    internal class IsSelectedBoolToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The "as bool?" cast yields null for a null or non-bool value, so only a boxed true
            // selects the filled indicator and everything else gets the empty one.
            var res = (value as bool?);

            return res == true ? 
                ImageSource.FromResource("WeldeBex.Resources.Drawable.all_indicator.png") :
                ImageSource.FromResource("WeldeBex.Resources.Drawable.all_indicator_empty.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
