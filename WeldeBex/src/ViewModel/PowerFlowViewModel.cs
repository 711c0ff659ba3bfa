/*
 * Exposes the installation's power and battery data straight from shared storage, and whenever
 * storage reports a reload, raises change notifications for both so bound views read the new
 * objects.
 */
using System;
using WeldeBex.Models;
using Xamarin.CommunityToolkit.ObjectModel;

namespace WeldeBex.ViewModel
{
    public class PowerFlowViewModel : ObservableObject
    {

        public InstallationPower InstallationPower => Storage.VStorage.InstallPower;
        public InstallationBattery InstallationBattery => Storage.VStorage.InstallBattery;

        public PowerFlowViewModel()
        {

            Storage.VStorage.OnInstallationDataReloaded += VStorage_OnInstallationDataReloaded;
        }

        private void VStorage_OnInstallationDataReloaded(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(InstallationPower));
            OnPropertyChanged(nameof(InstallationBattery));
        }
    }
}
