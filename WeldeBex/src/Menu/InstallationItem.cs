/*
 * Wraps one installation for the side menu, with the command run when it is chosen and a selected
 * flag that notifies bindings on every set.
 */
using System.Windows.Input;
using WeldeBex.Models;
using Xamarin.CommunityToolkit.ObjectModel;

namespace WeldeBex.Menu
{
    /// <summary>
    /// One installation in the side menu.
    /// </summary>
    public class InstallationItem : ObservableObject
    {
        public Installation Installation { get; set; }
        /// <summary>
        /// Installation must be set before Text is read.
        /// </summary>
        public string Text => Installation.Name;
        public ICommand Command { get; set; }

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}
