// Stand-in for Xamarin.Forms' Android platform: shows the application's pages on the device
// stand-in. It has no screen: whenever the main looper is idle it works out which pages are shown,
// sends them appearing and disappearing, lays them out on a phone screen, fills carousels from
// their items, loads web views, and prints each page, alert and popup shown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Platform
    {
        const string ShowPopupMessage = "Xamarin.CommunityToolkit.ShowPopup";

        static Application application;
        static List<Page> shown = new List<Page>();
        static string shownText;
        static readonly ConditionalWeakTable<ItemsView, List<Element>> itemViews = new ConditionalWeakTable<ItemsView, List<Element>>();
        static readonly ConditionalWeakTable<WebView, WebHistory> webHistories = new ConditionalWeakTable<WebView, WebHistory>();

        public static Rectangle Screen => new Rectangle(Point.Zero, Device.Info.ScaledScreenSize);

        /// <summary>
        /// The pages on screen, from the application's main page to the innermost one.
        /// </summary>
        public static IReadOnlyList<Page> ShownPages => shown;

        /// <summary>
        /// The popup shown over the pages, if any.
        /// </summary>
        public static Element Popup { get; private set; }

        internal static void Show(Application app)
        {
            if (application != null)
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(application, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Element>(application, ShowPopupMessage);
            }
            else
                Looper.MainLooper.Idle += Render;
            application = app;
            MessagingCenter.Subscribe<Page, AlertArguments>(app, Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"[alert] {alert.Title}: {alert.Message?.Replace("\n", " ")} [{alert.Cancel}]");
                // Every alert is answered at once as if its cancel button had been pressed, so an
                // awaited alert always gives false here; the Xamarin.Forms Android platform
                // instead shows a dialog and waits for the user's choice.
                alert.SetResult(false);
            });
            MessagingCenter.Subscribe<Element>(app, ShowPopupMessage, popup =>
            {
                Popup = popup;
                Console.WriteLine("[popup] " + popup.GetType().Name);
            });
        }

        static void Render()
        {
            if (application?.MainPage == null)
                return;

            var pages = new List<Page>();
            for (var page = application.MainPage; page != null; page = ShownChild(page))
                pages.Add(page);
            foreach (var page in Enumerable.Reverse(shown.Except(pages).ToList()))
                page.SendDisappearing();
            var appearing = pages.Except(shown).ToList();
            shown = pages;
            foreach (var page in appearing)
                page.SendAppearing();

            foreach (var page in pages)
            {
                page.IsPlatformEnabled = true;
                if (page.Bounds != Screen)
                    page.Layout(Screen);
            }
            if (Popup != null && Popup.Parent == null)
            {
                Console.WriteLine("[popup closed]");
                Popup = null;
            }
            foreach (var element in ShownElements())
            {
                if (element is VisualElement visualElement)
                    visualElement.IsPlatformEnabled = true;
                if (element is ItemsView itemsView)
                    FillItems(itemsView);
                if (element is WebView webView)
                    Load(webView);
            }

            var text = string.Join(" > ", pages.Where(page => !(page is NavigationPage)).Select(page =>
                page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"")));
            if (text != shownText)
            {
                shownText = text;
                Console.WriteLine("[page] " + text);
            }
        }

        static Page ShownChild(Page page)
        {
            switch (page)
            {
                case FlyoutPage flyoutPage: return flyoutPage.IsPresented ? flyoutPage.Flyout : flyoutPage.Detail;
                case NavigationPage navigationPage: return navigationPage.CurrentPage;
                case TabbedPage tabbedPage: return tabbedPage.CurrentPage;
                default: return null;
            }
        }

        /// <summary>
        /// Every visible element of the innermost page, then of the popup: a carousel shows only its
        /// current item.
        /// </summary>
        public static IEnumerable<Element> ShownElements()
        {
            var roots = new List<Element>();
            if (shown.Count > 0)
                roots.Add(shown[shown.Count - 1]);
            if (Popup != null)
                roots.Add(Popup);
            return roots.SelectMany(root => new[] { root }.Concat(Descendants(root)));
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            var children = ((IElementController)element).LogicalChildren.AsEnumerable();
            if (element is CarouselView carousel && itemViews.TryGetValue(carousel, out var views))
                children = children.Where(child => !views.Contains(child) || views.IndexOf(child) == carousel.Position);
            foreach (var child in children)
            {
                if (child is VisualElement visualElement && !visualElement.IsVisible)
                    continue;
                yield return child;
                foreach (var descendant in Descendants(child))
                    yield return descendant;
            }
        }

        /// <summary>
        /// Builds one view per item from the item template, and sizes it to the items view; a
        /// carousel shows new items from the first.
        /// </summary>
        static void FillItems(ItemsView itemsView)
        {
            if (itemsView.ItemTemplate == null)
                return;
            var items = itemsView.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var views = itemViews.GetOrCreateValue(itemsView);
            if (!views.Select(view => view.BindingContext).SequenceEqual(items))
            {
                views.ForEach(itemsView.RemoveLogicalChild);
                views.Clear();
                foreach (var item in items)
                {
                    var view = (Element)itemsView.ItemTemplate.SelectDataTemplate(item, itemsView).CreateContent();
                    view.BindingContext = item;
                    itemsView.AddLogicalChild(view);
                    views.Add(view);
                }
                if (itemsView is CarouselView carousel)
                    carousel.Position = 0;
            }
            var bounds = new Rectangle(0, 0, itemsView.Width, itemsView.Height);
            foreach (var view in views.OfType<VisualElement>())
                if (view.Bounds != bounds && bounds.Width > 0)
                    view.Layout(bounds);
        }

        class WebHistory
        {
            public readonly List<string> Urls = new List<string>();
            public int Index = -1;
            public WebViewSource Source;
        }

        static void Load(WebView webView)
        {
            if (!webHistories.TryGetValue(webView, out var history))
            {
                history = new WebHistory();
                webHistories.Add(webView, history);
                webView.GoBackRequested += (sender, e) => Go(webView, history, -1, WebNavigationEvent.Back);
                webView.GoForwardRequested += (sender, e) => Go(webView, history, 1, WebNavigationEvent.Forward);
            }
            if (webView.Source != history.Source && webView.Source is UrlWebViewSource source)
            {
                history.Source = source;
                FollowLink(webView, source.Url);
            }
        }

        /// <summary>
        /// Opens the address in the web view as a link followed there would: forward history is
        /// dropped. The page is not fetched.
        /// </summary>
        public static void FollowLink(WebView webView, string url)
        {
            var history = webHistories.GetOrCreateValue(webView);
            history.Urls.RemoveRange(history.Index + 1, history.Urls.Count - history.Index - 1);
            history.Urls.Add(url);
            Go(webView, history, 1, WebNavigationEvent.NewPage);
        }

        static void Go(WebView webView, WebHistory history, int step, WebNavigationEvent navigationEvent)
        {
            if (history.Index + step < 0 || history.Index + step >= history.Urls.Count)
                return;
            history.Index += step;
            var url = history.Urls[history.Index];
            var controller = (IWebViewController)webView;
            controller.SendNavigating(new WebNavigatingEventArgs(navigationEvent, webView.Source, url));
            controller.CanGoBack = history.Index > 0;
            controller.CanGoForward = history.Index < history.Urls.Count - 1;
            Console.WriteLine("[web] " + url);
            controller.SendNavigated(new WebNavigatedEventArgs(navigationEvent, webView.Source, url, WebNavigationResult.Success));
        }
    }
}
