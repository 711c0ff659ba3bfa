// Stand-in for Xamarin.CommunityToolkit: popups and the extension that shows them. Showing a popup
// parents it to the page and sends "Xamarin.CommunityToolkit.ShowPopup", which the platform displays.
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class Popup<T> : ContentView
    {
        TaskCompletionSource<T> result = new TaskCompletionSource<T>();

        public Size Size { get; set; }

        public Task<T> Result => result.Task;

        public void Dismiss(T value) => result.TrySetResult(value);

        public void Reset() => result = new TaskCompletionSource<T>();
    }

    public class Popup : Popup<object>
    {
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class PageExtensions
    {
        public static async Task<T> ShowPopupAsync<T>(this Page page, Popup<T> popup)
        {
            popup.Parent = page;
            MessagingCenter.Send<Element>(popup, "Xamarin.CommunityToolkit.ShowPopup");
            try
            {
                return await popup.Result;
            }
            finally
            {
                popup.Parent = null;
            }
        }
    }
}
