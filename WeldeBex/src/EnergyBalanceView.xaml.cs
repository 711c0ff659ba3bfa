/*
 * Chart view that loads its energy balance view model at construction or on demand, and raises
 * OnDataLoaded whenever the view model reports a HasData change.
 */
using WeldeBex.ViewModel;
using Syncfusion.SfChart.XForms;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnergyBalanceView : ContentView
    {
        
        public event EventHandler<bool>? OnDataLoaded;

        public EnergyBalanceView()
        {
            InitializeComponent();
            // ReloadData casts BindingContext to EnergyBalanceViewModel, so the context must be
            // that type and non-null by this point.
            ReloadData();
        }



        public void ReloadData()
        {
            ZoomReset.Reset();
            ((EnergyBalanceViewModel)BindingContext).LoadData();
        }

        // Property changed: notify data is loaded
        private void BindingContext_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(EnergyBalanceViewModel.HasData))
            {
                // Always passes true, whatever HasData's new value is.
                OnDataLoaded?.Invoke(this, true);
            }
        }


        /// <summary>
        /// A visible maximum of 1.5 gives 0.1 steps, while 2 or more sets NaN for automatic
        /// spacing.
        /// </summary>
        private void NumericalAxis_ActualRangeChanged(object sender, ActualRangeChangedEventArgs e)
        {
            if(!(sender is NumericalAxis axis)) return;
            
            // On small ranges, show the axis as ticks of 0.1
            axis.Interval = axis.VisibleMaximum < 2 ? 0.1 : double.NaN;
        }
    }
}
