/*
 * One doughnut slice, holding a value and a title that is translated each time it is read.
 */
using WeldeBex.il8n;

namespace WeldeBex.Models
{
    public class GraphPart
    {
        TranslateExtension translate = new TranslateExtension();

        public string Title { get; set; }
        public string TranslatedTitle
        {
            get
            {
                // Every read puts Title into this part's own extension and then runs the
                // translation again. A result that is not a string comes back as null.
                translate.Text = this.Title;
                return translate.ProvideValue(null) as string;
            }
        }
        public double Value { get; set; }
    }
}
