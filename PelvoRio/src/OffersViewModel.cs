/*
 * Drives an offers screen: a list of offer categories with a synthetic "All" entry first, the
 * offers for the chosen category, a text search, and a claim action that opens the selected
 * offer's external link. Loading runs as a chain of property setters. Fetching categories sets
 * OffersCategories, which selects the first category, and that setter calls LoadOffers. The
 * constructor starts this chain, so offers load with no explicit call. ShowErrorMessage follows
 * whether the last assigned list was empty, and EnableClameNow follows whether the selected offer
 * has a link.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PelvoRio.Interface;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelvoRio {
    public class OffersViewModel : BaseViewModel {

        #region --Private/Global variable--
        private ObservableCollection<Offers> offersList;
        private Offers _SelectedOffer;
        private bool _EnableClameNow;
        private ObservableCollection<OffersCategory> _OffersCategories;
        private OffersCategory _SelectedOfferCategory;
        private bool _ShowErrorMessage;
        private bool _IsOffersLoading;
        private string _SearchOfferByCharacter;
        private bool _IsSearchBarVisible;

        #endregion --Private/Global variable--

        #region --Public/Properties variable--

        /// <summary>
        /// Selecting an offer recomputes EnableClameNow before the change notice. Setting null
        /// leaves EnableClameNow at its previous value.
        /// </summary>
        public Offers SelectedOffer {
            get {
                return _SelectedOffer;
            }
            set { _SelectedOffer = value; SetClaimNowVisible(); OnPropertyChanged(nameof(SelectedOffer)); }
        }
        public bool EnableClameNow {
            get { return _EnableClameNow; }
            set { _EnableClameNow = value; OnPropertyChanged(nameof(EnableClameNow)); }
        }
        /// <summary>
        /// ShowErrorMessage is true only for a non-null, empty list; null or a list with items
        /// clears it.
        /// </summary>
        public ObservableCollection<Offers> OffersList {
            get { return offersList; }
            set {
                offersList = value;
                OnPropertyChanged(nameof(OffersList));
                if (value != null && value.Count <= 0) {
                    ShowErrorMessage = true;
                } else {
                    ShowErrorMessage = false;
                }
            }
        }

        /// <summary>
        /// Selecting value[0] reloads offers through the SelectedOfferCategory setter. Every
        /// category reload therefore also reloads the offers for the first category, which is "All"
        /// when the list came from LoadOfferCategories.
        /// </summary>
        public ObservableCollection<OffersCategory> OffersCategories {
            get { return _OffersCategories; }
            set {
                _OffersCategories = value; OnPropertyChanged(nameof(OffersCategories));
                if (value != null) {
                    if (value.Count > 0) {
                        SelectedOfferCategory = value[0];
                    }
                }
            }
        }

        /// <summary>
        /// Every assignment reloads offers, even when the same category is assigned again.
        /// </summary>
        public OffersCategory SelectedOfferCategory {
            get { return _SelectedOfferCategory; }
            set {
                _SelectedOfferCategory = value;
                OnPropertyChanged(nameof(SelectedOfferCategory));
                LoadOffers();
            }
        }

        public Command ClaimNowCommand {
            get {
                return new Command(ClaimNowClicked);
            }
        }


        public bool ShowErrorMessage {
            get {
                return _ShowErrorMessage;
            }
            set {
                _ShowErrorMessage = value; OnPropertyChanged(nameof(ShowErrorMessage));
            }
        }
        public bool IsOffersLoading {
            get {
                return _IsOffersLoading;
            }
            set {
                _IsOffersLoading = value; OnPropertyChanged(nameof(IsOffersLoading));
            }
        }

        public string SearchOfferByCharacter {
            get {
                return _SearchOfferByCharacter;
            }
            set { _SearchOfferByCharacter = value; OnPropertyChanged(nameof(SearchOfferByCharacter)); }
        }

        public bool IsSearchBarVisible {
            get {
                return _IsSearchBarVisible;
            }
            set { _IsSearchBarVisible = value; OnPropertyChanged(nameof(IsSearchBarVisible)); }
        }



        #endregion --Public/Properties variable--

        #region --Constructor--
        public OffersViewModel() {
            LoadOfferCategories();

        }

        #endregion --Constructor--

        #region --Methods--

        /// <summary>
        /// When categories are missing, LoadOfferCategories starts but is not awaited, so the
        /// LoadOffers call below may run first. If SelectedOfferCategory is still null, LoadOffers
        /// returns with IsOffersLoading left true until the category chain runs LoadOffers again.
        /// </summary>
        public override void Refresh() {
            base.Refresh();
            IsOffersLoading = true;
            if (OffersCategories == null || OffersCategories.Count <= 0) {
                LoadOfferCategories();
            }
            LoadOffers();
        }
        /// <summary>
        /// The search bar shows only for the "All" category, which requests with an empty category
        /// ID; any other category appends its ID. A null result keeps the previous list, but the
        /// loading flag is still cleared.
        /// </summary>
        public async void LoadOffers() {
            IsOffersLoading = true;
            ShowErrorMessage = false;
            if (SelectedOfferCategory == null) {
                return;
            }
            string strCategoryId = "";
            IsSearchBarVisible = true;
            if (SelectedOfferCategory.OfferCategoryName != "All") {
                strCategoryId = SelectedOfferCategory.ID.ToString();
                IsSearchBarVisible = false;
            }
            var offersList = await App.PelvoRioAPI.GetOffers(Constants.UrlHelper(Constants.GETOFFERSBYCATEGORYID) + strCategoryId);
            if (offersList != null)
                OffersList = new ObservableCollection<Offers>(offersList);
            IsOffersLoading = false;
        }

        /// <summary>
        /// Does nothing when the selected offer has no link; otherwise it opens the link with the
        /// device's handler.
        /// </summary>
        public void ClaimNowClicked() {
            if (string.IsNullOrWhiteSpace(SelectedOffer.ExtLinkURL))
                return;
            Device.OpenUri(new Uri(SelectedOffer.ExtLinkURL));
        }

        /// <summary>
        /// The "All" entry with ID 0 is inserted at the front so that the OffersCategories setter
        /// selects it by default. A null fetch leaves the categories unchanged.
        /// </summary>
        async void LoadOfferCategories() {
            var offerCategories = await App.PelvoRioAPI.GetOffersCategories(Constants.UrlHelper(Constants.GETOFFERSCATEGORY));
            offerCategories?.Insert(0, new OffersCategory {
                ID = 0,
                OfferCategoryName = "All",
                DisplayOrder = 0
            });
            if (offerCategories != null)
                OffersCategories = new ObservableCollection<OffersCategory>(offerCategories);
        }


        void SetClaimNowVisible() {
            if (SelectedOffer == null)
                return;
            EnableClameNow = !string.IsNullOrWhiteSpace(SelectedOffer.ExtLinkURL);
        }

        /// <summary>
        /// An empty search reloads the categories, which reselects the first category and reloads
        /// its offers, rather than restoring the list directly. Non-empty text is escaped before it
        /// is appended to the URL.
        /// </summary>
        public async void LoadSearchedOffer(string searchedText) {
            if (string.IsNullOrEmpty(searchedText)) {
                LoadOfferCategories();
            } else {
                var searchedOffers = await App.PelvoRioAPI.GetSearchedOffers(Constants.UrlHelper(Constants.GETOFFERSNYSEARCH) + Uri.EscapeDataString(searchedText));
                if (searchedOffers != null) {
                    OffersList = new ObservableCollection<Offers>(searchedOffers);
                }
            }

        }

        /// <summary>
        /// When the fetch gives null, this returns whatever SelectedOffer already held, which may
        /// be an earlier selection rather than null.
        /// </summary>
        public async Task<Offers> LoadOfferDetailsFromNoti(string offerId) {
            var offer = await App.PelvoRioAPI.GetOffersDetail(Constants.UrlHelper(Constants.GETALLOFFERSBYID) + offerId);
            if (offer != null) {
                SelectedOffer = offer;
            }
            return SelectedOffer;
        }

        #endregion --Methods--
    }
}
