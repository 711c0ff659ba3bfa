/*
 * Shows an installer's contact details in a scrolling view and lets the user call, email or open
 * the website by tapping them. Setting Installer copies each model field into its label and hides
 * labels whose value is null or empty. The tap handlers read the label contents, not the model,
 * and pass a built URI to the platform launcher.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

using WeldeBex.Models;

namespace WeldeBex
{
    public partial class InformationInstallerView : ScrollView
    {
        #region Attributes
        /// <summary>
        /// Backing store for Installer; the labels only reflect it as of the last set.
        /// </summary>
        private Installer mInstaller;
        #endregion

        #region Public methods
        public Installer Installer
        {
            get
            {
                return this.mInstaller;
            }
            set
            {
                // The value must not be null, since each following line reads a field from it.
                this.mInstaller = value;
                this.Name.Text = this.mInstaller.Name;
                this.Street.Text = this.mInstaller.Street;
                this.City.Text = this.mInstaller.City;
                this.Country.Text = this.mInstaller.Country;
                this.PhoneNumber.FormattedText = this.mInstaller.PhoneNumber;
                this.Email.Text = this.mInstaller.EmailAddress;
                this.Website.Text = this.mInstaller.Website;
                // Hiding empty labels keeps blank rows and their tap targets off the screen.
                this.Name.IsVisible = !String.IsNullOrEmpty(this.mInstaller.Name);
                this.Street.IsVisible = !String.IsNullOrEmpty(this.mInstaller.Street);
                this.City.IsVisible = !String.IsNullOrEmpty(this.mInstaller.City);
                this.Country.IsVisible = !String.IsNullOrEmpty(this.mInstaller.Country);
                this.PhoneNumber.IsVisible = !String.IsNullOrEmpty(this.mInstaller.PhoneNumber);
                this.Email.IsVisible = !String.IsNullOrEmpty(this.mInstaller.EmailAddress);
                this.Website.IsVisible = !String.IsNullOrEmpty(this.mInstaller.Website);
            }
        }
        #endregion
    
        #region Constructors
        public InformationInstallerView()
        {
            InitializeComponent();
        }
        #endregion
    
        #region Events handler
        private void PhoneNumberTapped(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri("tel:" + this.PhoneNumber.FormattedText));
        }
        
        private void EmailTapped(object sender, EventArgs e)
        {
            // The address goes into a mailto link unchanged, so it is not escaped here.
            Launcher.OpenAsync(new Uri("mailto:" + this.Email.Text));
        }
        
        private void WebsiteTapped(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new UriBuilder(this.Website.Text).Uri);
        }
        #endregion
    }
}
