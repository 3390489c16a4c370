/*
 * Base class for pages that act as their own view model: it toggles a loading dialog through a
 * bindable flag, shares the current user held by the locator's user-details view model, and checks
 * network access through a platform service before work. Property changes are raised both through
 * the page's own notification and through a separate PropertyChanged event declared here.
 */
using System.ComponentModel;
using Acr.UserDialogs;
using priroVel.Forms.Network;
using Xamarin.Forms;

namespace PelvoRio
{
    public class BaseViewModel: CustomPage, INotifyPropertyChanged
    {
        bool _IsLoading;
        public IUserDialogs Dialogs { get; }
       

        /// <summary>
        /// Each set raises the change notification first, then shows or hides the loading dialog,
        /// so setting true twice calls ShowLoading twice.
        /// </summary>
        public bool IsLoading
        {
            get {
                return _IsLoading;
            }
            set {
                this._IsLoading = value;
                OnPropertyChanged(nameof(IsLoading));

                if (value)
                {
                    this.Dialogs.ShowLoading("Loading...");
                }
                else
                {
                    this.Dialogs.HideLoading();
                }

            }
        }

        /// <summary>
        /// Reads and writes go to the single user-details view model, so every derived page sees
        /// the same user.
        /// </summary>
        public UserInformation CurrentUser {
            get {
                return ViewModelLocator.UserDetailsVM.CurrentUser;
            }
            set {
                ViewModelLocator.UserDetailsVM.CurrentUser = value;
            }
        }


        /// <summary>
        /// Screen width less 10, so 400 gives 390.
        /// </summary>
        public double SegmentWidth {
            get {
                return App.ScreenWidth-10;
            }
        }

        public BaseViewModel()
        {
            // Set once here, and IsLoading depends on it being set.
            Dialogs = UserDialogs.Instance;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The base notification runs first, and the event declared here is raised only if it
            // has subscribers.
            base.OnPropertyChanged(propertyName);
            if ( PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public bool CheckInternetConnection()
        {
            // Queries the platform's network service. The alert is shown without being awaited,
            // and the result is returned so callers can stop early.
            bool isConnected = DependencyService.Get<INetworkConnection>().CheckNetworkConnection();
            if(!isConnected)
            {
                DisplayAlert("No Internet Connection", "You are not connected to the internet, please check your data connection.", "OK");
            }
            return isConnected;
        }

        /// <summary>
        /// Empty by default, for derived pages to override.
        /// </summary>
        public virtual void Refresh()
        {

        }
    }
}
