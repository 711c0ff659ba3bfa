/*
 * Confirmation popup whose string result tells the caller what was chosen: "DELETE" for confirm,
 * an empty string for cancel; a tapped link opens an external web page.
 */
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex.Utils
{
    public partial class UserDeletePopup : Popup<string>
    {
        public UserDeletePopup()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            base.Dismiss("");
        }

        private void ButtonValidateClicked(object sender, EventArgs e)
        {
            // Only this handler returns "DELETE", so it is the only way the popup can report a
            // confirmed deletion.
            base.Dismiss("DELETE");
        }

        private void LanlanorLinkTapped(object sender, EventArgs e)
        {
            Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://portal.vendor.example"));
        }
    }
}
