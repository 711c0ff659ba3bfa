/*
 * Hosts the Xamarin.Forms app in a single Android activity and exposes it through a static
 * Instance that is set on each creation.
 */
using Android.App;
using Android.OS;

namespace WeldeBex.Droid
{
    /// <summary>
    /// Android keeps this activity on rotation or screen-size change instead of recreating it.
    /// </summary>
    [Activity(Label = "Easy Monitoring", Icon = "@mipmap/ic_launcher", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
