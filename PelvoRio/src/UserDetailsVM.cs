/*
 * Holds the login, profile, registration and fuel-card state that the account pages bind to, and
 * most setters raise PropertyChanged so the UI follows changes. Construction checks the saved
 * credentials and, unless both are blank, logs in through LoginClicked. LoginClicked posts them,
 * replaces CurrentUser with the server's answer, saves the credentials back and starts LoadProfile
 * to fetch the full profile and the card types. Registration works on NewUser, whose card rows are
 * added and removed through AddNewCard and RemoveClicked, each of which recomputes the list
 * height. RegisterNewUser posts NewUser and, on success, logs the new user in and sends the
 * main-page message. Several methods reach the shared instance through
 * ViewModelLocator.UserDetailsVM rather than through this.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Acr.UserDialogs;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Forms;
using static FFImageLoading.ImageService;

namespace PelvoRio
{
    public class UserDetailsVM : INotifyPropertyChanged
    {
        private string _LoadingText = "";
        /// <summary>
        /// Starts as an empty user so bindings have an object before any login finishes.
        /// </summary>
        private UserInformation _CurrentUser = new UserInformation();
        private ListView _list;
        private ScrollView _parentScroll;
        private bool _ShowProfileView = true;
        private bool _IsLoading;
        private bool _IsInValidUser;
        /// <summary>
        /// Created lazily by the NewUser getter.
        /// </summary>
        private UserInformation _NewUser;
        private bool _ShowCreditView;
        private bool _ShowTermsCondView;
        /// <summary>
        /// Height given to the card list; only SetListViewHeight computes it.
        /// </summary>
        private double _ListviewHeight;

        /// <summary>
        /// Set once in the constructor from the shared Acr.UserDialogs instance; RegisterNewUser
        /// uses it for its loading overlay.
        /// </summary>
        public Acr.UserDialogs.IUserDialogs Dialogs { get; }

        public bool IsLoading
        {
            set
            {
                _IsLoading = value;
                OnPropertyChanged("IsLoading");
            }
            get
            {
                return _IsLoading;
            }
        }

        public string LoadingText
        {
            set
            {
                _LoadingText = value;
                OnPropertyChanged("LoadingText");
            }
            get
            {
                return _LoadingText;
            }
        }

        public UserInformation CurrentUser
        {
            get { return _CurrentUser; }
            set
            {
                _CurrentUser = value;
                OnPropertyChanged("CurrentUser");
            }
        }

        public UserInformation NewUser
        {
            get
            {
                // The first read creates the user and adds one blank card row, so a new
                // registration form shows a card to fill in. AddNewCard reads NewUser again, but
                // by then _NewUser is already set, so the getter does not recurse.
                if (_NewUser == null)
                {
                    _NewUser = new UserInformation();
                    AddNewCard();
                }

                return _NewUser;
            }
            set
            {
                _NewUser = value;
                OnPropertyChanged("NewUser");
            }
        }

        public bool IsInValidUser
        {
            get
            {
                return _IsInValidUser;
            }
            set
            {
                _IsInValidUser = value;
                OnPropertyChanged("IsInValidUser");
            }
        }

        public bool ShowProfileView
        {
            get { return _ShowProfileView; }
            set
            {
                _ShowProfileView = value;
                OnPropertyChanged("ShowProfileView");
            }
        }

        public bool ShowCreditView
        {
            get { return _ShowCreditView; }
            set
            {
                _ShowCreditView = value;
                OnPropertyChanged("ShowCreditView");
            }
        }

        public bool ShowTermsCondView
        {
            get { return _ShowTermsCondView; }
            set
            {
                _ShowTermsCondView = value;
                OnPropertyChanged("ShowTermsCondView");
            }
        }

        /// <summary>
        /// Set by the view; SetListViewHeight reads its Y, and the add-card command reads its X and
        /// Y.
        /// </summary>
        public ListView List
        {
            get { return _list ;}
            set { _list = value; }   
        }
        
        public ScrollView parentScroll
        {
            get { return _parentScroll; }
            set { _parentScroll = value; }  
        }

        public double ListviewHeight
        {
            get
            {
                return _ListviewHeight;
            }
            set
            {
                _ListviewHeight = value;
                OnPropertyChanged("ListviewHeight");
            }
        }

        /// <summary>
        /// Each read returns a new Command that wraps the private RegisterNewUser.
        /// </summary>
        public ICommand RegisterNewUserCommand
        {
            get
            {
                return new Command(() =>
                {
                    RegisterNewUser();
                });
            }
        }

        public ICommand AddNewCardCommand
        {
            get
            {
                return new Command((obj) =>
                {
                    AddNewCard();
                    // Scrolls to the list's lower edge, taken as its Y plus the height that
                    // AddNewCard has just recomputed. List must also be set whenever parentScroll
                    // is, because its X and Y are read here.
                    if (_parentScroll != null)
                        _parentScroll.ScrollToAsync(_list.X, _list.Y + ListviewHeight, true);
                });
            }
        }

        public UserDetailsVM()
        {
            Dialogs = Acr.UserDialogs.UserDialogs.Instance;

            // GetCurrentUser is async void, so the constructor returns without waiting for the
            // saved-credential login.
            GetCurrentUser();
        }

        public async void GetCurrentUser()
        {
            IsLoading = true;
            // The login is skipped only when both saved values are blank. A saved name with a
            // blank password still reaches LoginClicked, which then marks the user invalid.
            if (string.IsNullOrWhiteSpace(PelvoRioSettings.SavedUserName) && string.IsNullOrWhiteSpace(PelvoRioSettings.SavedPassword))
            {
                CurrentUser = new UserInformation();
                IsLoading = false;
            }
            else
            {             
                CurrentUser = new UserInformation { UserName = PelvoRioSettings.SavedUserName, Password = PelvoRioSettings.SavedPassword };
                await LoginClicked();
            }
        }

        /// <summary>
        /// Returns true when the login succeeds. Each return path sets IsInValidUser, clears
        /// IsLoading and returns the negation of IsInValidUser.
        /// </summary>
        public async Task<bool> LoginClicked()
        {
            IsLoading = true;
            if (CurrentUser == null || string.IsNullOrWhiteSpace(CurrentUser.UserName) || string.IsNullOrWhiteSpace(CurrentUser.Password))
            {
                IsInValidUser = true;
                IsLoading = false;
                return !IsInValidUser;
            }

            var req = JsonConvert.SerializeObject(new { UserName = CurrentUser.UserName, Password = CurrentUser.Password });

            HttpResponseMessage response = null;

            StringContent content = new StringContent(req, Encoding.UTF8, "application/json");

            response = HttpConnection.PostData(Constants.UrlHelper(Constants.LOGIN), content);


            // A null response is treated the same as a non-OK status.
            if (response == null || response.StatusCode != HttpStatusCode.OK)
            {
                CurrentUser.IsLoggedin = false;
                IsInValidUser = true;
                IsLoading = false;
                return !IsInValidUser;
            }

            string receiveContent = await response.Content.ReadAsStringAsync();
            // The deserialized object replaces CurrentUser completely, so UserName is filled again
            // from Email. The credentials saved below come from this new object.
            CurrentUser = JsonConvert.DeserializeObject<UserInformation>(receiveContent);
            CurrentUser.UserName = CurrentUser.Email;
            CurrentUser.IsLoggedin = true;
            IsInValidUser = false;

            // LoadProfile is async void and is not awaited, so the profile may still be loading
            // when this method returns.
            LoadProfile(CurrentUser.ID);

            PelvoRioSettings.SavedUserName = CurrentUser.UserName;
            PelvoRioSettings.SavedPassword = CurrentUser.Password;
            PelvoRioSettings.SavedUserId = CurrentUser.ID.ToString();

            IsLoading = false;
            return !IsInValidUser;
        }

        public void LogoutClicked()
        {
            // Clearing both saved values makes the next GetCurrentUser skip the login; SavedUserId
            // is left as it is.
            PelvoRioSettings.SavedUserName = string.Empty;
            PelvoRioSettings.SavedPassword = string.Empty;
            ViewModelLocator.UserDetailsVM.CurrentUser = new UserInformation();
            ViewModelLocator.UserDetailsVM.CurrentUser.IsLoggedin = false;
        }

        /// <summary>
        /// Fetches the profile by ID and gives its cards the card-type list. It replaces the shared
        /// user with the result only if that user is still logged in, then sets IsLoggedin and
        /// UserName again on the new object. A logout during the fetch therefore keeps the result
        /// from being applied.
        /// </summary>
        public async void LoadProfile(int ProfileID)
        {
            var result = await App.PelvoRioAPI.GetProfile(Constants.UrlHelper(Constants.GETPROFILE) + ProfileID.ToString());

            if (result == null)
                return;
            await SetFuelList(result.UsersFuelCardDetails);

            if (ViewModelLocator.UserDetailsVM.CurrentUser.IsLoggedin)
            {
                ViewModelLocator.UserDetailsVM.CurrentUser = result;
                ViewModelLocator.UserDetailsVM.CurrentUser.IsLoggedin = true;
                ViewModelLocator.UserDetailsVM.CurrentUser.UserName = result.Email;
                ViewModelLocator.UserDetailsVM.CurrentUser.UsersFuelCardDetails = result.UsersFuelCardDetails;
            }
            
        }

        public async void ProfileSettingRequest()
        {
            IsLoading = true;
            LoadingText = "Updating";
            // Posts the shared CurrentUser as JSON; only a 200 status counts as success, and each
            // outcome shows a short toast.
            StringContent content = new StringContent(JsonConvert.SerializeObject(ViewModelLocator.UserDetailsVM.CurrentUser), Encoding.UTF8, "application/json");

            var result = HttpConnection.PostData(Constants.UrlHelper(Constants.PROFILEUPDATE), content);

            if (result != null && result.StatusCode == HttpStatusCode.OK)
            {
                DependencyService.Get<IToastText>().ShowToastText("Updated Successfully", ToastLength.Short);
            }
            else
            {
                DependencyService.Get<IToastText>().ShowToastText("Update Failed", ToastLength.Short);
            }
            IsLoading = false;
        }

        public void AddNewCard()
        {
            // The new row's type and index are -1. Only this row is passed to SetFuelList, which
            // is not awaited, so its picker list arrives after this method returns.
            NewUser.UsersFuelCardDetails.Add(new UsersFuelCardDetail { CardType = -1, CardNumber = string.Empty, cardIndex = -1 });
            SetFuelList(new[] { NewUser.UsersFuelCardDetails[NewUser.UsersFuelCardDetails.Count - 1] });
            SetListViewHeight();
        }

        /// <summary>
        /// Gives card rows the server's card types for their pickers; a row's CardType is its
        /// place in this list.
        /// </summary>
        public async Task SetFuelList(IEnumerable<UsersFuelCardDetail> cards)
        {
            // The card types are fetched again on every call, and every row passed in shares the
            // same list object.
            var fuelList = await App.PelvoRioAPI.GetCards(Constants.UrlHelper(Constants.CARDTYPES));
            foreach (var card in cards)
                card.FuelList = fuelList;
        }

        public void SetListViewHeight()
        {
            double ypos = 0;
            if (List != null)
            {
                ypos = List.Y;
            }

            // On Android the height is 150 per card plus 20; on iOS it is 120 per card plus 10
            // plus the list's Y. For example, 3 cards give 470 on Android, and 410 on iOS when
            // List.Y is 40. Other platforms leave the height unchanged.
            if (Device.RuntimePlatform == "Android")
            {
                ListviewHeight = NewUser.UsersFuelCardDetails.Count * 150 + 20;
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                ListviewHeight = NewUser.UsersFuelCardDetails.Count * 120 + 10 + ypos;
            }
        }

        public void RemoveClicked(UsersFuelCardDetail item)
        {
            NewUser.UsersFuelCardDetails.Remove(item);
            // The height is recomputed after the removal so the list shrinks with it.
            SetListViewHeight();
        }

        void RegisterNewUser()
        {
            // The loading overlay is disposed when the using block ends, including on the early
            // return below.
            using (var data = Dialogs.Loading(""))
            {
                StringContent content = new StringContent(JsonConvert.SerializeObject(ViewModelLocator.UserDetailsVM.NewUser), Encoding.UTF8, "application/json");

                var result = HttpConnection.PostData(Constants.UrlHelper(Constants.REGESTRATION), content);

                // Both 200 and 201 count as success.
                if (result != null && (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created))
                {
                    DependencyService.Get<IToastText>().ShowToastText("Registered Successfully", ToastLength.Short);
                    //Show entered user as last successfully created user.
                    CurrentUser = NewUser;
                    // Assigning through the setter makes the replacement non-null, so the lazy
                    // getter does not add a blank card on the next read.
                    NewUser = new UserInformation();

                    // Runs on the UI thread after this using block has ended. It waits 300 ms,
                    // closes the modal without animation, shows the profile view, copies Email
                    // into UserName and logs in with the registered details. Only a successful
                    // login sends the launch-main-page message.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsLoading = true;
                        await Task.Delay(300);

                        await App.PopModalAsync(false);

                        ShowProfileView = true;
                        ShowCreditView = false;
                        ShowTermsCondView = false;

                        CurrentUser.UserName = CurrentUser.Email;
                        var loggedIn = await LoginClicked();
                        if(loggedIn)
                            MessagingCenter.Send<object>(this, App.EVENT_LAUNCH_MAIN_PAGE);
                        IsLoading = false;
                     
                    });
                    // Returning here skips the IsLoading reset below, because the queued UI-thread
                    // work clears IsLoading itself.
                    return;
                }
                else
                {
                    DependencyService.Get<IToastText>().ShowToastText("Registration Failed", ToastLength.Short);
                }
                IsLoading = false;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied first, so a subscriber removed between the check and the call
            // cannot cause a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
