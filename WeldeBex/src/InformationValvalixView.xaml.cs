/*
 * Scrollable view whose XAML binds to the view itself, so a tap can open a string URL through the
 * platform launcher.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationValvalixView : ScrollView
    {
        /// <summary>
        /// Each read builds a new Command, and the tap's string parameter goes straight to
        /// Launcher.OpenAsync.
        /// </summary>
        public ICommand TapCommand => new Command<string>(async (string url) => await Launcher.OpenAsync(url));

        public InformationValvalixView()
        {
            InitializeComponent();
            // Must be done after `InitializeComponent();`
            BindingContext = this;
        }
    }
}
