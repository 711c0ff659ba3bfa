/*
 * A TabbedPage subclass with no members of its own.
 */
using Xamarin.Forms;

namespace WeldeBex.Custom
{
    public class CustomTabbedPage : TabbedPage
    {
    }
}
