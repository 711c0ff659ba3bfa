/*
 * Gives the shared Xamarin.Forms code, through DependencyService, an Android way to close the app
 * by finishing the activity stack.
 */
using WeldeBex.Utils;
using Xamarin.Forms;

[assembly: Dependency(typeof(WeldeBex.Droid.Utils.CloseApplication))]
namespace WeldeBex.Droid.Utils
{
    public class CloseApplication : ICloseApplication
    {
        public void closeApplication()
        {
            // Depends on MainActivity.Instance being set; FinishAffinity also finishes the
            // activities below it in this task.
            MainActivity.Instance.FinishAffinity();
        }
    }
}
