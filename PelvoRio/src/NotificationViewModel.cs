/*
 * Holds the signed-in user's notifications, keeps an unread count in step with them and mirrors
 * that count onto the app icon badge through CrossBadge. LoadNotification fetches the list for the
 * current user's ID, drops entries with no Notification and sorts the rest newest first; assigning
 * NotificationList recounts the unread items. Commands from the view mark one or all items read,
 * delete one, or close the popup. MarkNotificationRead also opens the detail popup, bound to this
 * same instance, unless it is called for mark-all.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using PelvoRio.CrossBadge;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace PelvoRio {
    public class NotificationViewModel : BaseViewModel {

        #region --Private/Global variable--
        private ObservableCollection<NotificationRoot> _NotificationList;
        private int _UnreadNotificationCount;

        #endregion --Private/Global variable--

        #region --Public/Properties variable--

        /// <summary>
        /// Each get builds a new Command. The parameter is cast with as, so an argument that is not
        /// a NotificationRoot becomes null and MarkNotificationRead returns at once.
        /// </summary>
        public ICommand EyeClickedCommand {
            get {
                return new Command(obj => {
                    MarkNotificationRead(obj as NotificationRoot);
                });
            }
        }
        public ICommand CancelCommand {
            get {
                return new Command(() => {
                    App.Root.Navigation.PopPopupAsync();
                });
            }
        }

        public ICommand MarkAllReadCommand {
            get {
                return new Command(MarkAllRead);
            }
        }

        public ICommand DeleteCommand {
            get {
                return new Command(obj => {
                    DeleteNotification(obj);
                });
            }
        }
        /// <summary>
        /// Assigning a list recomputes UnreadNotificationCount from it, which also updates the
        /// badge; a null value leaves the count as it was.
        /// </summary>
        public ObservableCollection<NotificationRoot> NotificationList {
            get {
                return _NotificationList;
            }
            set {
                _NotificationList = value; OnPropertyChanged(nameof(NotificationList));
                if (value != null) {
                    UnreadNotificationCount = value.Where(arg => arg.IsNotificationRead == false).Count();
                }
            }
        }
        /// <summary>
        /// The badge is set before the change notice on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public int UnreadNotificationCount {
            get {
                return _UnreadNotificationCount;
            }
            set {
                _UnreadNotificationCount = value;
                CrossBadge.CrossBadge.Current.SetBadge(value);
                OnPropertyChanged(nameof(UnreadNotificationCount));
            }
        }
        #endregion --Public/Properties variable--

        #region --Constructor--

        public NotificationViewModel() {
            NotificationList = new ObservableCollection<NotificationRoot>();
        }
        #endregion --Constructor--

        #region --Methods--

        internal async Task LoadNotification() {
            using (var pd = Dialogs.Loading("Loading", null, null, true)) {
                try {
                    var apiStr = HttpConnection.GetstringData(Constants.UrlHelper(Constants.GETUSERBYNOTIFICATIONID) + ViewModelLocator.UserDetailsVM.CurrentUser.ID.ToString());
                    if (!string.IsNullOrWhiteSpace(apiStr)) {
                        var notifications = JsonConvert.DeserializeObject<ObservableCollection<NotificationRoot>>(apiStr);
                        // Entries without a Notification are filtered out first because the
                        // ordering reads Notification.Datetime. An empty or whitespace response
                        // keeps the current list.
                        NotificationList = new ObservableCollection<NotificationRoot>(notifications.Where(arg => arg.Notification != null).OrderByDescending(arg => arg.Notification.Datetime).ToList());
                    }
                } catch (Exception) { }
            }
        }
        /// <summary>
        /// Only an unread item is posted, so an item already read skips the network call and goes
        /// straight to the popup. The local flag and count change only on an OK or Created reply;
        /// any other reply leaves the item unread.
        /// </summary>
        public async Task MarkNotificationRead(NotificationRoot selectedNotification, bool markallread = false) {
            if (selectedNotification == null)
                return;
            if (!selectedNotification.IsNotificationRead) {
                using (var pd = UserDialogs.Instance.Loading("Loading", null, null, true)) {
                    var markReadBody = new NoticationRead() {
                        UserId = ViewModelLocator.UserDetailsVM.CurrentUser.ID,
                        NotificationId = selectedNotification.NotificationId,
                        IsRead = true
                    };
                    StringContent content = new StringContent(JsonConvert.SerializeObject(markReadBody), System.Text.Encoding.UTF8, "application/json");
                    var data = HttpConnection.PostData(Constants.UrlHelper(Constants.ISNOTIFICATIONREAD), content);
                    if (data != null && (data.StatusCode == HttpStatusCode.OK || data.StatusCode == HttpStatusCode.Created)) {
                        var res = JsonConvert.DeserializeObject<NotificationRoot>(await data.Content.ReadAsStringAsync());
                        selectedNotification.IsNotificationRead = true;
                        UnreadNotificationCount = (NotificationList?.Where(arg => arg.IsNotificationRead == false)).Count();
                    }
                }
            }
            // markallread suppresses the popup so MarkAllRead can loop without opening one per
            // item.
            if (!markallread) {
                await App.Root.Navigation.PushPopupAsync(new NotificationDetailPage(selectedNotification) {
                    BindingContext = this
                });
            }
        }


        /// <summary>
        /// Waits 300 ms, then marks the unread items one after another, awaiting each, so their
        /// requests do not overlap. IsLoading covers the whole loop.
        /// </summary>
        async void MarkAllRead() {
            IsLoading = true;
            await Task.Delay(300);
            foreach (var item in NotificationList) {
                if (!item.IsNotificationRead)
                    await MarkNotificationRead(item, true);
            }
            IsLoading = false;
        }

        async void DeleteNotification(object notification) {

            try {
                var bodyNotification = (NotificationRoot)notification;
                // The delete request is a GET whose URL joins two path pieces with the item's user
                // and notification IDs. Any non-null response counts as success, so the item is
                // then removed locally and the unread count recomputed.
                var data = HttpConnection.GetstringData(Constants.UrlHelper(Constants.NOTIFICATIONDELETE1) + bodyNotification.UserId.ToString() + Constants.UrlHelper(Constants.NOTIFICATIONDELETE2) + bodyNotification.NotificationId.ToString());
                if (data != null) {
                    NotificationList.Remove(bodyNotification);
                    UnreadNotificationCount = NotificationList.Count(arg => arg.IsNotificationRead == false);
                }
            } catch (Exception) {

            }
        }
        #endregion --Methods--
    }
}
