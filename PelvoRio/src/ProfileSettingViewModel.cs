/*
 * Backs a profile settings screen: title and gender pickers, a list of fuel cards, and a password
 * change, with profile and password updates posted to the server. User is taken from CurrentUser.
 * Refresh starts the title and gender fetches without awaiting them and assigns User at once, so
 * each picker's selection is made later, when its list arrives, by matching the user's stored
 * text. SetUser subscribes to the shared user details view model so that User is reassigned
 * whenever that model's CurrentUser changes. Assigning User also makes sure at least one card
 * exists and sizes the card list from the number of cards.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using PelvoRio.Interface;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace PelvoRio {
    public class ProfileSettingViewModel : BaseViewModel {

        #region --Private/Global variable--

        /// <summary>
        /// List and parentScroll are set from outside and may be null. List's Y feeds the iOS
        /// height, and both feed the scroll after a card is added.
        /// </summary>
        ListView _list;
        ScrollView _parentScroll;
        UserInformation _User;
        private bool _IsProfileLoading;
        double _ListviewHeight;
        ObservableCollection<Title> _Titles;
        Title _SelectedTitle;
        ObservableCollection<Gender> _Genders;
        SettingsViewEnum _SelectedView;
        string _NewPassword = "";

        /// <summary>
        /// Starts as an empty Gender rather than null, so ProfileSettingRequest can read Value
        /// before the gender list has arrived.
        /// </summary>
        private Gender _SelectedGender = new Gender();

        private string _ValidPassword = "";


        #endregion --Private/Global variable--

        #region --Public/Properties variable--

        /// <summary>
        /// The setter needs a non-null user with a non-null card collection. An empty collection
        /// gets one blank card, which also sets the height; otherwise only the height is
        /// recomputed.
        /// </summary>
        public UserInformation User {
            get {
                return _User;
            }
            set {
                _User = value;
                if (User.UsersFuelCardDetails.Count == 0) {
                    AddNewCard();
                } else {
                    SetListViewHeight();
                }
                OnPropertyChanged(nameof(User));
            }
        }

        public bool IsProfileLoading {
            get {
                return _IsProfileLoading;
            }
            set {
                _IsProfileLoading = value; OnPropertyChanged(nameof(IsProfileLoading));
            }
        }

        public ListView List {
            get {
                return _list;
            }
            set {
                _list = value;
            }
        }

        public ScrollView parentScroll {
            get {
                return _parentScroll;
            }
            set {
                _parentScroll = value;
            }
        }

        public double ListviewHeight {
            get {
                return _ListviewHeight;
            }
            set {
                _ListviewHeight = value;
                OnPropertyChanged(nameof(ListviewHeight));
            }
        }

        /// <summary>
        /// Picks the title whose Text equals User.Title. No match yields null, which SelectedTitle
        /// ignores, keeping the previous selection. The Count check keeps the empty list assigned
        /// in the constructor from reading User while it is still null.
        /// </summary>
        public ObservableCollection<Title> Titles {
            get {
                return _Titles;
            }
            set {
                _Titles = value;
                OnPropertyChanged(nameof(Titles));
                if (Titles.Count > 0) {
                    SelectedTitle = Titles.FirstOrDefault(obj => obj.Text == User.Title);
                }
            }
        }

        /// <summary>
        /// Null is ignored, so a failed match never clears the selection.
        /// </summary>
        public Title SelectedTitle {
            get {
                return _SelectedTitle;
            }
            set {
                if (value != null) {
                    _SelectedTitle = value; OnPropertyChanged(nameof(SelectedTitle));
                }
            }
        }

        /// <summary>
        /// Selection follows the same rules as Titles, matching on User.Gender.
        /// </summary>
        public ObservableCollection<Gender> Genders {
            get {
                return _Genders;
            }
            set {
                _Genders = value;
                OnPropertyChanged(nameof(Genders));
                if (Genders.Count > 0) {
                    SelectedGender = Genders.FirstOrDefault(obj => obj.Text == User.Gender);
                }
            }
        }


        public Gender SelectedGender {
            get {
                return _SelectedGender;
            }
            set {
                if(value != null) {
                    _SelectedGender = value; OnPropertyChanged(nameof(SelectedGender));
                }
            }
        }

        public SettingsViewEnum SelectedView {
            get {
                return _SelectedView;
            }
            set {
                _SelectedView = value;
                OnPropertyChanged(nameof(SelectedView));
            }
        }

        public string ValidPassword {
            get {
                return _ValidPassword;
            }
            set {
                _ValidPassword = value;
                OnPropertyChanged(nameof(ValidPassword));
            }
        }

        public string NewPassword {
            get {
                return _NewPassword;
            }
            set {
                _NewPassword = value;
                OnPropertyChanged(nameof(NewPassword));
            }
        }

        public ICommand UpdateCommand {
            get {
                return new Command(() => {
                    ProfileSettingRequest();
                });
            }
        }

        /// <summary>
        /// Compares the typed current password with CurrentUser.Password before posting. A mismatch
        /// shows an alert and clears both password fields. The can-execute delegate always returns
        /// true.
        /// </summary>
        public ICommand UpdatePasswordCommand {
            get {
                return new Command(() => {
                    if(ValidPassword.Equals(CurrentUser.Password)) {
                        UpdatePassword();
                    } else {
                        App.Current.DisplayAlert("Wrong Password", "Please check current password and try again", "OK");
                        NewPassword = "";
                        ValidPassword = "";
                    }
                }, () => {
                    return true;
                });
            }
        }

        /// <summary>
        /// After the card is added and the height grows, this scrolls to List's X and to List.Y
        /// plus the new height, the bottom of the card list. The scroll is not awaited.
        /// </summary>
        public ICommand AddNewCardCommand {
            get {
                return new Command(obj => {
                    AddNewCard();
                    if (parentScroll != null) {
                        parentScroll.ScrollToAsync(List.X, List.Y + ListviewHeight, true);
                    }
                });
            }
        }

        /// <summary>
        /// Maps the command parameter's text to one of four fixed document addresses and opens it
        /// with the device's handler.
        /// </summary>
        public ICommand TermsandConditionCommand {
            get {
                return new Command(obj => {
                    string strURL = "";
                    switch (obj.ToString()) {
                        case "Terms":
                            strURL = "http://terms.example/";
                            break;
                        case "Privacy":
                            strURL = "http://www.provider.example/docs/privacy.pdf";
                            break;
                        case "WebTerms":
                            strURL = "http://www.provider.example/docs/policy.pdf";
                            break;
                        case "TradeTerms":
                            strURL = "http://www.provider.example/docs/T&Cs.pdf";
                            break;
                    }
                    Device.OpenUri(new Uri(strURL));
                });
            }
        }
        #endregion --Public/Properties variable--

        #region --Constructor--

        /// <summary>
        /// The empty lists are assigned before Refresh so the collection setters see Count 0 and do
        /// not read User.
        /// </summary>
        public ProfileSettingViewModel() {
            Titles = new ObservableCollection<Title>();
            Genders = new ObservableCollection<Gender>();
            Refresh();
        }
        #endregion --Constructor--

        #region --Methods--

        /// <summary>
        /// SetTitle and SetGender are async void and not awaited, so IsProfileLoading is cleared as
        /// soon as SetUser returns, before either list arrives. Each Refresh also subscribes one
        /// more handler through SetUser.
        /// </summary>
        public override void Refresh() {
            base.Refresh();
            IsProfileLoading = true;
            SetTitle();
            SetGender();
            SetUser();     
            IsProfileLoading = false;
        }

        public async void SetTitle() {
            var titleList = await App.PelvoRioAPI.GetTitles(Constants.UrlHelper(Constants.GETTITLES));
            if (titleList != null) {
                Titles = new ObservableCollection<Title>(titleList);
                // Removes the entry whose text is "select title" in any letter case. This runs
                // after the Titles setter has already matched against the full list. If there is
                // no such entry, Remove(null) returns false and changes nothing.
                var selectTitleText = Titles.FirstOrDefault(arg => arg.Text.ToLower() == "select title");
                Titles.Remove(selectTitleText);
            }
        }

        public void AddNewCard() {
            // A blank card starts with type 0 and an empty number. Only cards whose FuelList is
            // still null are passed to SetFuelList.
            User.UsersFuelCardDetails.Add(new UsersFuelCardDetail { CardType = 0,CardNumber = string.Empty,cardIndex = 0});
            ViewModelLocator.UserDetailsVM.SetFuelList(User.UsersFuelCardDetails.Where(card => card.FuelList == null));
            SetListViewHeight();
        }

        /// <summary>
        /// The height is computed per card: 150 per card plus 20 on Android, and 120 per card plus
        /// 10 plus List.Y on iOS. For example, 3 cards give 470 on Android, and 370 on iOS with
        /// List at Y 0. Other platforms keep the last height.
        /// </summary>
        public void SetListViewHeight() {
            double Y = 0;
            if (List != null) {
                Y = List.Y;
            }
            if (Device.RuntimePlatform == "Android") {
                ListviewHeight = User.UsersFuelCardDetails.Count * 150 + 20;
            } else if (Device.RuntimePlatform == "iOS") {
                ListviewHeight = User.UsersFuelCardDetails.Count * 120 + 10 + Y;
            }
        }

        /// <summary>
        /// Removing the last card leaves the list empty; a blank card is added again only on the
        /// next User assignment.
        /// </summary>
        public void RemoveClicked(UsersFuelCardDetail item) {
            User.UsersFuelCardDetails.Remove(item);
            SetListViewHeight();
        }

        public async void SetGender() {
            var genderList = await App.PelvoRioAPI.GetGenders(Constants.UrlHelper(Constants.GETGENDERS));
            if (genderList != null) {
                Genders = new ObservableCollection<Gender>(genderList);
                var selectGenderText = Genders.FirstOrDefault(arg => arg.Text.ToLower() == "select gender");
                Genders.Remove(selectGenderText);
            }
        }



        /// <summary>
        /// Copies the picker values onto User and joins the card types with commas, so types 1, 0
        /// and 2 give "1,0,2" and no cards give an empty string. On OK the updated User becomes
        /// CurrentUser and an analytics view is logged. A null response shows no toast and only
        /// clears IsLoading.
        /// </summary>
        public void ProfileSettingRequest() {
            IsLoading = true;
            User.Title = SelectedTitle.Value;
            User.Gender = SelectedGender.Value;

            string cardTypes = "";
            foreach (var item in User.UsersFuelCardDetails) {
                cardTypes += item.CardType.ToString() + ",";
            }

            User.CardTypes = cardTypes.TrimEnd(',');

            StringContent str = new StringContent(JsonConvert.SerializeObject(User), System.Text.Encoding.UTF8, "application/json");
            var data = HttpConnection.PostData(Constants.UrlHelper(Constants.PROFILEUPDATE), str);
            if (data != null) {
                if (data.StatusCode == HttpStatusCode.OK) {
                    DependencyService.Get<IAnalytics>().LogViews("CardDetailsUpdated");
                    DependencyService.Get<IToastText>().ShowToastText("Updated Successfully", ToastLength.Long);
                    CurrentUser = User;
                } else {
                    DependencyService.Get<IToastText>().ShowToastText("Update Failed", ToastLength.Long);
                }
            }
            IsLoading = false;
        }


        /// <summary>
        /// Sends the email, the new password, the old password still on User, and the ID. On
        /// success the new password is saved to settings and to User, and User becomes CurrentUser.
        /// On failure User.Password is restored from CurrentUser. Both paths clear the password
        /// fields.
        /// </summary>
        void UpdatePassword() {
            IsLoading = true;
            StringContent str = new StringContent(JsonConvert.SerializeObject(new { Email = User.Email, NewPassword, OldPassword = User.Password, Id = User.ID }), System.Text.Encoding.UTF8, "application/json");
            var data = HttpConnection.PostData(Constants.UrlHelper(Constants.CHANGEPASSWORD), str);
            if (data != null && (data.StatusCode == HttpStatusCode.OK || data.IsSuccessStatusCode)) {
                PelvoRioSettings.SavedPassword =NewPassword;
                User.Password = NewPassword;
                CurrentUser = User;
                NewPassword = string.Empty;
                ValidPassword = string.Empty;
                DependencyService.Get<IToastText>().ShowToastText("Updated succesfully", ToastLength.Long);
            } else {
                User.Password = CurrentUser.Password;
                NewPassword = string.Empty;
                ValidPassword = string.Empty;
                DependencyService.Get<IToastText>().ShowToastText("Update Failed", ToastLength.Long);
            }
            IsLoading = false;
        }


        /// <summary>
        /// The handler reassigns User whenever the shared user details view model reports a
        /// CurrentUser change, which reruns the card check and height logic in User's setter.
        /// </summary>
        void SetUser() {
            User = CurrentUser;
            ViewModelLocator.UserDetailsVM.PropertyChanged += (sender, e) => {
                if (e.PropertyName == nameof(CurrentUser)) {
                    User = CurrentUser;
                }
            };
        }
        #endregion --Methods--
    }
}
