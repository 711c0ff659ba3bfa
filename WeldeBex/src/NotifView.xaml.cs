/*
 * Fetches stored messages and shows them in a list, or shows an empty-list label when there are
 * none. ReloadData starts LoadMessages on a background task; it awaits VStorage.GetMessages, reads
 * VStorage.Messages, then rebuilds the cells and toggles visibility on the main thread. Tapping a
 * row shows that cell's text in an alert.
 */
using WeldeBex.Models;
using WeldeBex.Storage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotifView : ContentView
    {
        List<Message> messages;
        ObservableCollection<MessageCell> tcMessages { get; set; }
        public NotifView()
        {
            InitializeComponent();
        }

        private void ConstructMessagesList()
        {
            // A fresh collection on each call means a reload replaces the earlier cells instead of
            // appending to them.
            tcMessages = new ObservableCollection<MessageCell>();
            lstView.ItemsSource = tcMessages;
            lstView.ItemTemplate = new DataTemplate(typeof(MessageCell));
            lstView.ItemTemplate.SetBinding(MessageCell.TextProperty, "Text");
            lstView.ItemTemplate.SetBinding(MessageCell.DetailProperty, "Detail");
            if (messages != null && messages.Count > 0)
            {
                messages.ForEach(msg =>
                {
                    // For example, type 3 with description "Low battery" becomes the text "3 - Low
                    // battery", with the date as detail.
                    tcMessages.Add(new MessageCell { Text = msg.MessageTypeId.ToString() + " - " + msg.Description, Detail = msg.Date.ToString() });
                });
            }
            
        }

        private async void LoadMessages()
        {
            bool listEmpty = true;
            await VStorage.GetMessages();
            messages = VStorage.Messages;
            // UI controls are touched only inside this callback, because LoadMessages runs off the
            // main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                ConstructMessagesList();
                if (messages != null && messages.Count > 0)
                {
                    listEmpty = false;
                }
                lstView.IsVisible = !listEmpty;
                lbEmptyList.IsVisible = listEmpty;
            });

        }

        public void ReloadData()
        {
            Task.Run(() => { LoadMessages(); });
        }

        async void OnTap(object sender, ItemTappedEventArgs e)
        {
            // The items are MessageCell objects, so ToString gives the text, a blank line, then
            // the detail.
            await Application.Current.MainPage.DisplayAlert(WeldeBex.Resources.AppResources.MessagePopUpTitle, e.Item.ToString(), "Ok");
        }
    }
    public class MessageCell : TextCell
    {
        public override string ToString()
        {
            return Text + "\n\n" + Detail;
        }
    }
}
