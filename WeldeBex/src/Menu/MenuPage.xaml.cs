using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WeldeBex.il8n;

namespace WeldeBex.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        // Constructor
        public MenuPage()
        {
            InitializeComponent();
        }


        // Event to listen the search's text changed and send it to the View Model
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((MenuViewModel)this.BindingContext).SearchCommand.Execute(searchBar.Text);
        }

        // Event to clean the search's text
        private void lstView_Refreshing(object sender, EventArgs e)
        {
            // Clearing the text raises TextChanged, which runs SearchCommand with an empty string,
            // so a pull-to-refresh also resets the filter.
            searchBar.Text = string.Empty;
        }

        // Event to clean the search's text
        private void MenuViewModel_OnMenuClose(object sender, EventArgs e)
        {
            // Resets the filter the same way, so the menu reopens unfiltered.
            searchBar.Text = string.Empty;

            if (Device.RuntimePlatform == Device.iOS)
            {
                searchBar.Unfocus();
            }
        }
    }
}
