/*
 * A page that shows a web address in a WebView under a given title. Two loading labels appear
 * while a page loads and are hidden once it has loaded. The back button steps back through the
 * browsing history and leaves the page when there is none. The forward button only acts when there
 * is a page to go forward to.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InAppBrowserXaml : ContentPage
    {
        public InAppBrowserXaml(string URL, string PageTitle)
        {
            // This creates webView and the labels, so it has to run before they are used below.
            InitializeComponent();

            webView.Source = URL;
            Title = PageTitle;
        }

        void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            labelLoading.IsVisible = true;
            labelLoading2.IsVisible = true;
        }

        void webviewNavigated(object sender, WebNavigatedEventArgs e)
        {
            labelLoading.IsVisible = false;
            labelLoading2.IsVisible = false;
        }

        /// <summary>
        /// Once the history is used up, a back press closes this page instead of doing nothing.
        /// </summary>
        async void OnBackButtonClicked(object sender, EventArgs e)
        {
            if (webView.CanGoBack)
            {
                webView.GoBack();
            }
            else
            {
                await Navigation.PopAsync();
            }
        }

        void OnForwardButtonClicked(object sender, EventArgs e)
        {
            if (webView.CanGoForward)
            {
                webView.GoForward();
            }
        }
    }

}
