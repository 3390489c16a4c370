/*
 * Shows notifications in a popup, taking the home page's notification view model when opened over
 * the home page, loading notifications each time it appears, and marking a tapped notification
 * read before clearing the list selection.
 */
using PelvoRio.Interface;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : PopupPage
    {
        public NotificationPage()
        {
            InitializeComponent();
            // The binding context is set only when the home page is current, so otherwise it stays
            // unset and the view-model calls below are skipped.
            if (App.Root.CurrentPage is HomePage)
            {
                BindingContext = ((App.Root.CurrentPage as HomePage).BindingContext as HomeViewModel).NotificationVM;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            DependencyService.Get<IAnalytics>().LogViews(nameof(NotificationPage));
            if (BindingContext is NotificationViewModel)
            {

                // Runs on every appearance, so reopening the popup reloads the list.
                await (BindingContext as NotificationViewModel).LoadNotification();
                
            }
        }




        /// <summary>
        /// Handles the item selected.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection at the end raises this event again with a null item, and this
            // return ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }
            if (BindingContext is NotificationViewModel)
            {
                (BindingContext as NotificationViewModel).MarkNotificationRead(e.SelectedItem as NotificationRoot,false);

            }
            
            (sender as ListView).SelectedItem = null;

        }
    }
}
