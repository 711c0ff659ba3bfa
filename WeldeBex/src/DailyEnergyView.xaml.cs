/*
 * Code-behind for a XAML-defined content view whose constructor loads the compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyEnergyView : ContentView
    {
        public DailyEnergyView()
        {
            // Builds the child elements declared in the XAML.
            InitializeComponent();
        }
    }
}
