using System.Globalization;
using WeldeBex.il8n;
using Xamarin.Forms;

[assembly: Dependency(typeof(WeldeBex.Droid.Utils.Localize))]
namespace WeldeBex.Droid.Utils
{
    public class Localize : ILocalize
    {
        /// <summary>
        /// The phone's language, e.g. Android's "fr_CH" becomes "fr-CH".
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            return new CultureInfo(Java.Util.Locale.Default.ToString().Replace("_", "-"));
        }
    }
}
