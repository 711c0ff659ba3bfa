/*
 * Adapts the chart layout to the screen by writing sizes and placements into application-wide
 * resources each time the view is sized, and loads the bound view model's data on a background
 * task. Portrait or landscape is judged from the main page's proportions, not from this view's own
 * size. When the view model reports a HasData change, OnDataLoaded is raised.
 */
using System;
using System.Threading.Tasks;
using WeldeBex.ViewModel;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutarkyView : ContentView
    {
        // Const charts resource
        public const string RESOURCE_CHART_LEGEND_DOCK_POSITION = "autarkyChartLegendDockPosition";
        public const string RESOURCE_CHART_LEGEND_WIDTH = "autarkyChartLegendWidth";
        public const string RESOURCE_CHART_HEIGHT = "autarkyChartHeight";
        public const string RESOURCE_CHART_VERTICAL_OPTIONS = "autarkyChartVerticalOptions";
        public const string RESOURCE_CHART_LAYOUT_WIDTH = "autarkyChartsLayoutWidth";
        public event EventHandler<bool> OnDataLoaded;

        public AutarkyView()
        {
            InitializeComponent();
            // The binding context must already hold an AutarkyViewModel here, since ReloadData
            // casts it inside an unawaited task where a failure goes unobserved.
            ReloadData();
        }

        public void ReloadData()
        {
            Task.Run(() =>
            {
                ((AutarkyViewModel)BindingContext).LoadData();
            });
        }

        private void BindingContext_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any HasData change raises the event with true, whatever the new value is.
            if (e.PropertyName == "HasData")
            {
                OnDataLoaded?.Invoke(this, true);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // This method is called whenever the View is layouted or the resolution or orientation is changed. 
            base.OnSizeAllocated(width, height);

            // Set the legend width 
            // Update the resource. 
            App.Current.Resources[RESOURCE_CHART_LEGEND_WIDTH] = width / 3;

            // A main page of 400 by 800 counts as portrait; a square page falls to the landscape
            // branch.
            if (Application.Current.MainPage.Width < Application.Current.MainPage.Height)
            {
                // Portrait mode 
                App.Current.Resources[RESOURCE_CHART_LEGEND_DOCK_POSITION] = LegendPlacement.Bottom;
                // Set the height and width, in portrait mode like tablets 
                App.Current.Resources[RESOURCE_CHART_HEIGHT] = height / 2;
                App.Current.Resources[RESOURCE_CHART_LAYOUT_WIDTH] = width;
                // On other idioms the vertical options resource keeps whatever value it already
                // had.
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    App.Current.Resources[RESOURCE_CHART_VERTICAL_OPTIONS] = LayoutOptions.Start;
                }
            }
            else
            {
                // Landscape mode 
                App.Current.Resources[RESOURCE_CHART_LEGEND_DOCK_POSITION] = LegendPlacement.Right;
                // Set the height and width in landscape mode like tablets and Desktop 
                App.Current.Resources[RESOURCE_CHART_HEIGHT] = height;
                // For a width of 1000, the charts get 600 while the legend resource above gets
                // about 333.
                App.Current.Resources[RESOURCE_CHART_LAYOUT_WIDTH] = width * 3 / 5;
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    App.Current.Resources[RESOURCE_CHART_VERTICAL_OPTIONS] = LayoutOptions.FillAndExpand;
                }
            }
        }
    }
}
