using System;
using WeldeBex.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex.il8n
{
    /// <summary>
    /// Looks the key up in the current UI culture; a key without entry is shown as it is.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return null;
            return AppResources.ResourceManager.GetString(Text) ?? Text;
        }
    }
}
