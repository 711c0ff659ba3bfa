/*
 * Code-behind for a content view whose layout comes from build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PowerFlowView : ContentView
    {
        public PowerFlowView()
        {
            // Builds the child elements declared in XAML.
            InitializeComponent();
        }
    }
}
