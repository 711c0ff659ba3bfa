using WeldeBex.Resources;

namespace WeldeBex.il8n
{
    public static class TranslateStringExtension
    {
        /// <summary>
        /// Null when the key has no entry, so callers can fall back to their own text.
        /// </summary>
        public static string Translate(this string key)
        {
            return AppResources.ResourceManager.GetString(key);
        }
    }
}
