/*
 * Shows one notification's title and description in a popup and offers a close action and a delete
 * action. Deleting builds a URL from two constant parts plus the user and notification ids and
 * passes it to HttpConnection.GetstringData. If the reply is non-null, the same entry is removed
 * from the view model list captured when the binding context was set, and the popup closes.
 * Deletion needs both the notification constructor and a NotificationViewModel binding context.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using PelvoRio.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvoRio
{
    public partial class NotificationDetailPage : PopupPage
    {
        /// <summary>
        /// Assigned only when the binding context is a NotificationViewModel, otherwise it stays
        /// null.
        /// </summary>
        private NotificationViewModel _VM;
        private NotificationRoot _NotificationRoot;
        public NotificationDetailPage()
        {
            InitializeComponent();
        }

        public NotificationDetailPage(NotificationRoot selectedNotification)
        {
            InitializeComponent();
            // Kept so Handle_Tapped can build the delete URL and remove this exact object from the
            // list.
            _NotificationRoot = selectedNotification;
            title.Text = selectedNotification.Notification.Title;
            detail.Text = selectedNotification.Notification.Description;
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is NotificationViewModel)
            {
                _VM = BindingContext as NotificationViewModel;
            }
        }

        void Handle_Clicked(object sender, System.EventArgs e)
        {
            // Closes this popup with animation, without awaiting it.
            App.Root.Navigation.PopPopupAsync(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IAnalytics>().LogViews("NotificationDetailPage");
        }

        void Handle_Tapped(object sender, System.EventArgs e)
        {
            // Any exception leaves the list and the popup as they were.
            try
            {
                // The URL is the first part, then the UserId, then the second part, then the
                // NotificationId; any non-null reply counts as success.
                if (HttpConnection.GetstringData(Constants.UrlHelper(Constants.NOTIFICATIONDELETE1) + _NotificationRoot.UserId.ToString() + Constants.UrlHelper(Constants.NOTIFICATIONDELETE2) + _NotificationRoot.NotificationId.ToString())!=null)
                {
                    _VM.NotificationList.Remove(_NotificationRoot);
                    App.Root.Navigation.PopPopupAsync(true);
                }
                
            }
            catch (Exception)
            {
                
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
