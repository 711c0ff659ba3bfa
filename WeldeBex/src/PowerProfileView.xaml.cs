/*
 * Shows a power profile chart, loading view model data on construction, raising OnDataLoaded when
 * it arrives, and adapting axis labels and ticks as ranges change.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WeldeBex.il8n;
using Xamarin.CommunityToolkit.Converters;
using WeldeBex.ViewModel;
using Syncfusion.SfChart.XForms;
using System.ComponentModel;
using WeldeBex.Storage;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PowerProfileView : ContentView
    {
        public event EventHandler<bool> OnDataLoaded;
        public PowerProfileView ()
		{
			InitializeComponent ();
            // Must follow InitializeComponent, since ReloadData uses ZoomReset and expects
            // BindingContext to already be a PowerProfileViewModel.
            ReloadData();
		}

        public void ReloadData()
        {
            ZoomReset.Reset();

            ((PowerProfileViewModel)BindingContext).LoadData();
        }

        private void BindingContext_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasData")
            {
                // Fires with true on any HasData change, whatever its new value.
                OnDataLoaded?.Invoke(this,  true);
            }
        }

        private void DateTimeAxis_ActualRangeChanged(object sender, Syncfusion.SfChart.XForms.ActualRangeChangedEventArgs e)
        {
            if (DataChart.PrimaryAxis is DateTimeAxis dtAxis)
            {
                // The format follows the stored graph date bounds, not the range in the event; a
                // 10-hour span shows HH:mm, a 3-hour span HH:mm:ss.
                DateTime max = VStorage.GraphsMaxDate;
                DateTime min = VStorage.GraphsMinDate;
                TimeSpan span = max - min;

                if (span.TotalDays > 1)
                    dtAxis.TrackballLabelStyle.LabelFormat = "dd MMM HH:mm";
                else   if (span.TotalHours > 5)
                    dtAxis.TrackballLabelStyle.LabelFormat = "HH:mm";
                else
                    dtAxis.TrackballLabelStyle.LabelFormat = "HH:mm:ss";
            }
        }

        private void NumericalAxis_ActualRangeChanged(object sender, Syncfusion.SfChart.XForms.ActualRangeChangedEventArgs e)
        {
            if (!(sender is NumericalAxis numericalAxis))
                return;

            // Below a visible maximum of 2, ticks step by 0.1; otherwise NaN drops the fixed step.
            numericalAxis.Interval =  numericalAxis.VisibleMaximum < 2 ? 0.1 : double.NaN;
        }
    }
}
