/*
 * Runs an offers screen that switches between a category strip with an offer list and a details
 * panel that slides in over them. The constructor builds one view model, binds it and listens for
 * its changes, copying the offer list and claim-button state into named controls. On appearing,
 * when HomeViewModel holds both a title and an offer id, the page loads that offer and opens its
 * details directly. Back handling unwinds in order: the route overlay first, then the details
 * panel, then the base page.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Linq;
using PelvoRio.Interface;

namespace PelvoRio
{
    public partial class OffersPage : CustomPage
    {
        /// <summary>
        /// Created once in the constructor and shared by the bindings, the change handler and every
        /// button handler.
        /// </summary>
        private OffersViewModel ovm;

        public OffersPage()
        {
            InitializeComponent();
            ovm = new OffersViewModel();
            ovm.PropertyChanged += Ovm_PropertyChanged;
            BindingContext = ovm;
            // FadeView(false) places the details panel at the page's bottom edge, so the panel
            // starts hidden.
            FadeView(false);

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IAnalytics>().LogViews("OffersPage");
            ovm.Refresh();
            // Both statics act as a one-time request. They are cleared below only when the offer
            // loads, so a null result leaves them set and the load runs again on the next
            // appearance.
            if (!string.IsNullOrEmpty(HomeViewModel.strTitle) && !string.IsNullOrEmpty(HomeViewModel.OffersId))
            {
                Offers offer = await ovm.LoadOfferDetailsFromNoti(HomeViewModel.OffersId);
                if (offer != null)
                {
                    FadeView(true);
                    DependencyService.Get<IAnalytics>().LogViews("OfferDetailsClicked");
                    // Uses the same view state as Handle_ViewDetails_Clicked, but
                    // ovm.SelectedOffer is not set on this path.
                    viewDetailsGrid.BindingContext = offer;
                    viewDetails.IsVisible = true;
                    catgrylist.IsVisible = listView.IsVisible = false;
                    backButton.IsVisible = true;
                    HomeViewModel.strTitle = string.Empty;
                    HomeViewModel.OffersId = string.Empty;
                    ovm.IsSearchBarVisible = false;
                    fwdArrow.IsVisible = false;
                    backwordArrow.IsVisible = false;
                }
            }
        }

        #region Private methods
        /// <summary>
        /// Only two property names are handled. ItemsSource and the button state are set by hand
        /// instead of through XAML bindings.
        /// </summary>
        private void Ovm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OffersList")
            {
                listView.ItemsSource = ovm.OffersList;
            }
            if (e.PropertyName == "EnableClameNow")
            {
                clameNowBtn.IsVisible = ovm.EnableClameNow;
                clameNowBtn.IsEnabled = ovm.EnableClameNow;
                clameNowBtn.BackgroundColor = ovm.EnableClameNow ? Color.FromHex("42c2f4") : Color.FromHex("999999");
                clameNowBtn.TextColor = Color.White;
            }
        }
        #endregion Private methods

        private void Handle_ViewDetails_Clicked(object sender, System.EventArgs e)
        {
            FadeView(true);
            DependencyService.Get<IAnalytics>().LogViews("OfferDetailsClicked");
            // The tapped control must be a Button whose CommandParameter carries its Offers item.
            ovm.SelectedOffer = (sender as Button).CommandParameter as Offers;
            viewDetailsGrid.BindingContext = ovm.SelectedOffer;
            viewDetails.IsVisible = true;
            catgrylist.IsVisible = listView.IsVisible = false;
            backButton.IsVisible = true;
            catgrylist.IsVisible = listView.IsVisible = false;
            ovm.IsSearchBarVisible = false;
            backwordArrow.IsVisible = false;
            fwdArrow.IsVisible = false;
        }

        private void Handle_BackBtnClicked(object sender, System.EventArgs e)
        {
            catgrylist.IsVisible = listView.IsVisible = true;
            viewDetails.IsVisible = false;
            catgrylist.IsVisible = listView.IsVisible = true;
            backButton.IsVisible = false;
            FadeView(false);
            // SelectedOfferCategory must be non-null. The search bar and arrows come back only for
            // the "All" category; for any other category they stay hidden as they were set when
            // details opened.
            if (ovm.SelectedOfferCategory.OfferCategoryName == "All")
            {
                ovm.IsSearchBarVisible = true;
                backwordArrow.IsVisible = false;
                fwdArrow.IsVisible = true;
            }
        }

        /// <summary>
        /// The panel's height is the list height plus the strip height, so it covers both during
        /// the 250 ms move. For example, with a page Height of 800 and a strip Y of 60, the panel
        /// shows at y 60 and hides at y 800.
        /// </summary>
        void FadeView(bool showLayout)
        {
            var height = listView.Height + catgrylist.Height;
            if (showLayout)
            {
                viewDetails.LayoutTo(new Rectangle(0, catgrylist.Y, Width, height), 250);
            }
            else
            {
                viewDetails.LayoutTo(new Rectangle(0, Height, Width, height), 250);
            }
        }

        private void Handle_ClaimNowClicked(object sender, System.EventArgs e)
        {
            ovm.ClaimNowClicked();
        }

        /// <summary>
        /// Returning true consumes the back press. While the route overlay is visible, only the
        /// route view is told and its reference dropped; the overlay stays visible.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (childdirectionRouteStack.IsVisible)
            {
                if (DirectionRoute != null)
                {
                    DirectionRoute.BackbuttonPressed();
                    DirectionRoute = null;
                }
                return true;
            }
            if (viewDetails.IsVisible)
            {
                Handle_BackBtnClicked(backButton, new EventArgs());
                return true;
            }
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Shows the base class's route view full-page in the overlay stack and replaces any
        /// earlier route view. When the base returns null, the overlay is left untouched.
        /// </summary>
        public override async Task<DirectionRootView> DrawSinglePoint(PelvoRio.Geolocator.Abstractions.Position fromPos = null, string fromplace = "")
        {
            var directionRoute = await base.DrawSinglePoint(fromPos, fromplace);
            if (directionRoute == null)
                return null;
            if (childdirectionRouteStack.Children != null && childdirectionRouteStack.Children.Count > 0)
                childdirectionRouteStack.Children.Clear();
            childdirectionRouteStack.Children.Add(directionRoute);
            childdirectionRouteStack.IsVisible = true;
            childdirectionRouteStack.LayoutTo(new Rectangle(0, 0, Width, Height));
            return directionRoute;
        }
        private async void Handle_ArrowClicked(object sender, System.EventArgs e)
        {
            // "Back" scrolls the strip to its start. Any other value scrolls to the end of its
            // last child. The arrow swap is posted to the main thread after each scroll.
            if (((sender as priroVel.Forms.Controls.ImageButton).CommandParameter).ToString() == "Back")
            {
                await catgrylist.ScrollToAsync(0, 0, false);
                Device.BeginInvokeOnMainThread(() =>
                {
                    backwordArrow.IsVisible = false;
                    fwdArrow.IsVisible = true;
                });
            }
            else
            {
                var last = (catgrylist.Content as StackLayout).Children.LastOrDefault();
                await catgrylist.ScrollToAsync(last, ScrollToPosition.End, false);
                Device.BeginInvokeOnMainThread(() =>
                {
                    fwdArrow.IsVisible = false;
                    backwordArrow.IsVisible = true;
                });
            }
        }

        private void Handle_Scrolled(object sender, ScrolledEventArgs e)
        {
            // With content 1500 wide on a 400 screen, ScrollX up to 10 shows only the forward
            // arrow, and 1000 or more shows only the back arrow. Values in between leave the
            // arrows as they are.
            if (e.ScrollX <= 10)
            {
                backwordArrow.IsVisible = false;
                fwdArrow.IsVisible = true;

            }
            else if (e.ScrollX >= (catgrylist.ContentSize.Width - App.ScreenWidth - 100))
            {
                fwdArrow.IsVisible = false;
                backwordArrow.IsVisible = true;
            }
        }

        /// <summary>
        /// Steps back one level through OnBackButtonPressed and ignores its result, then hides the
        /// route overlay.
        /// </summary>
        public override void RefreshPage(bool showToast)
        {
            base.RefreshPage(showToast);
            OnBackButtonPressed();
            childdirectionRouteStack.IsVisible = false;
            ShowToastMessage = true;
        }

        /// <summary>
        /// Null or empty text is passed on to reset the search. Text made only of whitespace starts
        /// no search.
        /// </summary>
        void Handle_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                ovm.LoadSearchedOffer(e.NewTextValue);
            }
            else if (e.NewTextValue.Trim().Length > 0)
            {
                ovm.LoadSearchedOffer(e.NewTextValue);
            }
        }
    }
}
