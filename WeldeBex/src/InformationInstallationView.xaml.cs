/*
 * Shows an installation's name and description, and loads the current installation's first picture
 * in the background. Setting Informations fills the two labels at once. The constructor builds the
 * controls, then starts LoadData on a pool thread. LoadData reads the stored user and password
 * hashes and the current installation ID, asks the REST client for pictures, and applies the image
 * on the main thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using WeldeBex.Models;
using WeldeBex.REST;
using WeldeBex.Storage;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex
{

    public partial class InformationInstallationView : ScrollView
    {

        private InstallationInformations mInstallation;

        public InstallationInformations Informations
        {
            protected get
            {
                return mInstallation;
            }
            set
            {
                mInstallation = value;
                // A null value clears both labels to empty strings, so no text from an earlier
                // installation stays on screen.
                if(mInstallation != null)
                {
                    titleLabel.Text = mInstallation.Name;
                    descriptionLabel.Text = mInstallation.Description;
                }
                else
                {
                    titleLabel.Text = "";
                    descriptionLabel.Text = "";
                }
            }
        }

        public InformationInstallationView()
        {
            InitializeComponent();
            // The returned task is discarded, so the constructor returns before the picture
            // arrives and nothing waits for the load.
            _ = Task.Run(() => LoadData());
        }

        public ImageSource ImageSourceFromBase64String(String aB64Str)
        {
                // Throws FormatException on input that is not valid base64. The bytes are decoded
                // once, and each time the image source opens its stream it gets a new MemoryStream
                // over the same array.
                var imageBytes = Convert.FromBase64String(aB64Str);
                return ImageSource.FromStream(() => new MemoryStream(imageBytes));

        }

        private async void LoadData()
        {
            RestInstallation restInstall = new RestInstallation();
            String hashPass = await Storage.Storage.PasswordHashAsync();
            String hashUser = await Storage.Storage.UserHashAsync();
            String installationID = Storage.Storage.CurrentInstallationID();
            (HttpStatusCode, PicturesData) respInstallPictures = await restInstall.GetInstallationPictures(hashUser, hashPass, installationID);
            // Controls must be changed on the UI thread, but this method runs on a pool thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (respInstallPictures.Item1 == HttpStatusCode.OK)
                {
                    List<Picture> installationPictures = respInstallPictures.Item2.Pictures;
                    // An empty list leaves the image unchanged, and only the first picture is ever
                    // shown.
                    if (installationPictures.Count > 0)
                    {
                        imgInstall.Source = ImageSourceFromBase64String(installationPictures.First().Data); 
                    }
                }
            });
           
        }
    }
}
