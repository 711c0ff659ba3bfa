using System.Globalization;

namespace WeldeBex.il8n
{
    /// <summary>
    /// Gives the phone's own culture; each platform registers its implementation.
    /// </summary>
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
    }
}
