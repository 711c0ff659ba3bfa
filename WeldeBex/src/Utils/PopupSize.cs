/*
 * A shared 320 by 480 size for medium popups.
 */
using Xamarin.Forms;

namespace WeldeBex.Utils
{
    public static class PopupSize
    {
        public static readonly Size Medium = new Size(320, 480);
    }
}
