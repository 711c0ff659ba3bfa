/*
 * Acts as the launcher entry point: it shows the splash theme, then starts MainActivity whenever
 * it resumes, and ignores the back button.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Xamarin.Forms;
using Environment = System.Environment;

namespace WeldeBex.Droid
{
    [Activity(Label = "Easy Monitoring", Icon = "@mipmap/ic_launcher", Theme = "@style/Study.Splash", MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class SplashActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, not only the first launch, so returning here starts
            // MainActivity again.
            Intent mainActivity = new Intent(Android.App.Application.Context, typeof (MainActivity));
            StartActivity(mainActivity);
        }

        /// <summary>
        /// Left empty so back presses do nothing on the splash screen.
        /// </summary>
        public override void OnBackPressed()
        {
        }
    }
}
