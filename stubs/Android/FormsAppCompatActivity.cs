// Stand-in for Xamarin.Forms' Android platform: the activity that hosts a Xamarin.Forms application
// and hands it the activity's lifecycle and back key.
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        Application application;
        bool started;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Platform.Show(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application != null && !started)
            {
                started = true;
                application.SendStart();
            }
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            application?.SendResume();
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }

        /// <summary>
        /// Back closes the open side menu first, as the drawer does.
        /// </summary>
        public override void OnBackPressed()
        {
            if (application?.MainPage is FlyoutPage flyoutPage && flyoutPage.IsPresented)
            {
                flyoutPage.IsPresented = false;
                return;
            }
            if (application?.MainPage?.SendBackButtonPressed() == true)
                return;
            base.OnBackPressed();
        }
    }
}
