/*
 * Shows the stored installation battery's power, voltage, current, state of charge and temperature
 * as labelled text with a battery image. It redraws whenever an Application sends a "data_updated"
 * message. OnParentSet draws once on attach or detach and keeps the subscription only while the
 * view has a parent. DisplayData reads Storage.VStorage.InstallBattery on every call, so each
 * redraw uses whatever object is stored at that moment.
 */
using System;
using WeldeBex.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatteryInformationView : ContentView
    {
        public BatteryInformationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each reading becomes "Label: value unit", or "Label: --" when there is no battery or the
        /// reading is NaN.
        /// </summary>
        private void DisplayData()
        {
            var installationBattery = Storage.VStorage.InstallBattery;

            labelNoBSP.IsVisible = installationBattery == null;

            var sPowerNotAvailable = AppResources.BatteryInfoPowerLabel + ": --";
            var sVoltageNotAvailable = AppResources.BatteryInfoVoltageLabel + ": --";
            var sCurrentNotAvailable = AppResources.BatteryInfoCurrentLabel + ": --";
            var sSocNotAvailable = AppResources.BatteryInfoSOCLabel + ": --";
            var sTempNotAvailable = AppResources.BatteryInfoTempLabel + ": --";

            if (installationBattery != null)
            {
                // Positive power selects the charging text and zero or negative power the
                // discharging text. With NaN power, batteryLabel keeps its previous text.
                if (!float.IsNaN(installationBattery.Power) &&
                    installationBattery.Power > 0)
                {
                    batteryLabel.Text = AppResources.BatteryInfoCharge;
                }
                else if (!float.IsNaN(installationBattery.Power) &&
                    installationBattery.Power <=0)
                {
                    batteryLabel.Text = AppResources.BatteryInfoDischargingLabel;
                }

                imageBattery.Source = Utils.BatteryInfos.GetBatteryImageSource(installationBattery.Soc, installationBattery.HasBatteryStatusProcessor);

                // Values are formatted with float.ToString under the current culture, so Power
                // 12.5 with unit W gives the power label followed by ": 12.5 W".
                labelPower.Text = float.IsNaN(installationBattery.Power) ? sPowerNotAvailable : AppResources.BatteryInfoPowerLabel + ": " + installationBattery.Power.ToString() + " " + installationBattery.PowerUnit;
                labelVoltage.Text = float.IsNaN(installationBattery.Voltage) ? sVoltageNotAvailable : AppResources.BatteryInfoVoltageLabel + ": " + installationBattery.Voltage.ToString() + " " + installationBattery.VoltageUnit;
                labelCurrent.Text = float.IsNaN(installationBattery.Current) ? sCurrentNotAvailable : AppResources.BatteryInfoCurrentLabel + ": " + installationBattery.Current.ToString() + " " + installationBattery.CurrentUnit;
                labelSoc.Text = float.IsNaN(installationBattery.Soc) ? sSocNotAvailable : AppResources.BatteryInfoSOCLabel + ": " + installationBattery.Soc.ToString() + " " + installationBattery.SocUnit;
                labelTemp.Text = float.IsNaN(installationBattery.Temperature) ? sTempNotAvailable : AppResources.BatteryInfoTempLabel + ": " + installationBattery.Temperature.ToString() + " " + installationBattery.TemperatureUnit;
            }
            else
            {
                // With no battery, the image is requested with a NaN charge and no status
                // processor, and the title replaces the charge state.
                imageBattery.Source = Utils.BatteryInfos.GetBatteryImageSource(float.NaN, false);

                labelPower.Text = sPowerNotAvailable;
                labelVoltage.Text = sVoltageNotAvailable;
                labelCurrent.Text = sCurrentNotAvailable;
                labelSoc.Text = sSocNotAvailable;
                labelTemp.Text = sTempNotAvailable;

                batteryLabel.Text = AppResources.BatteryInfoTitle;
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // This draw runs before the parent check, so detaching also redraws once.
            DisplayData();

            // One subscription while the view has a parent, none once it is removed.
            MessagingCenter.Unsubscribe<Xamarin.Forms.Application>(this, "data_updated");
            if (Parent == null)
                return;
            MessagingCenter.Subscribe<Xamarin.Forms.Application>(this, "data_updated", (sender) =>
            {
                // The message may be sent from a background thread, so label updates are moved to
                // the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayData();
                });
            });
        }
    }
}
