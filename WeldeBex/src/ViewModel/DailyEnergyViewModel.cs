/*
 * Copies the battery and energy values held in VStorage into bindable properties each time a
 * "data_updated" message is sent with Application.Current as the sender.
 */
using Xamarin.CommunityToolkit.ObjectModel;
using WeldeBex.Models;
using WeldeBex.REST;
using Xamarin.Essentials;
using WeldeBex.Storage;
using System;
using Xamarin.Forms;

namespace WeldeBex.ViewModel
{
    public class DailyEnergyViewModel : ObservableObject
    {
        private InstallationBattery installationBattery;
        public InstallationBattery InstallationBattery
        {
            get => installationBattery;
            set
            {
                installationBattery = value;
                OnPropertyChanged("InstallationBattery");
            }
        }
        private InstallationEnergy installationEnergy;
        public InstallationEnergy InstallationEnergy
        {
            get => installationEnergy;
            set
            {
                installationEnergy = value;
                OnPropertyChanged("InstallationEnergy");
            }
        }
        public DailyEnergyViewModel()
        {
            // Each instance registers its own subscription here, with Application.Current as the
            // subscriber. Both properties stay null until the first message arrives.
            MessagingCenter.Subscribe<Application>(Application.Current, "data_updated", (sender) =>
            {
                // Both properties are reassigned on every message, so PropertyChanged fires for
                // each one even when the value is unchanged.
                InstallationBattery = VStorage.InstallBattery;
                InstallationEnergy = VStorage.InstallEnergy;
            });
        }
    }
}
