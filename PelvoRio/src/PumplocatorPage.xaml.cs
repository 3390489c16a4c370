/*
 * Binds one view model to the map, list and search-grid views of a pump-locator page, and shows
 * the map or list view when the ARVM ShowMap value changes. Tab taps go through OnTabChange. It
 * either draws a route into the route stack, launches the external breakdown app, or switches the
 * parent HomePage to another child page. The back button goes to whichever sub-view is visible. A
 * refresh or a page change on the parent resets which panels are shown.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using PelvoRio.Interface;
using Acr.UserDialogs;
using PelvoRio.Geolocator.Abstractions;

namespace PelvoRio
{
    public partial class PumplocatorPage : CustomPage
    {
        /// <summary>
        /// View model shared by the whole page; its ARVM member feeds the search grid, and ARVM
        /// property changes decide which result view appears.
        /// </summary>
        private PumpLocatorViewModel plvm;

        public PumplocatorPage()
        {
            try
            {
                InitializeComponent();
                plvm = new PumpLocatorViewModel();
                BindingContext = plvm;

                // Contexts are set explicitly after the page's own, so the search grid binds to
                // plvm.ARVM rather than to plvm itself.
                mapView.BindingContext = plvm;
                listView.BindingContext = plvm;
                pumpLocatorSearchGrid.BindingContext = plvm.ARVM;

                // Subscribed once per construction so that Arvm_PropertyChanged can react whenever
                // ShowMap changes.
                plvm.ARVM.PropertyChanged += Arvm_PropertyChanged;
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IAnalytics>().LogViews("PumplocatorPage");
            SetImageButtonWidth();
            // Removing before adding keeps a single subscription even though OnAppearing runs each
            // time the page is shown; the parent is expected to be a HomePage.
            if (Parent != null)
            {
                (Parent as HomePage).CurrentPageChanged -= Handle_CurrentPageChanged;
                (Parent as HomePage).CurrentPageChanged += Handle_CurrentPageChanged;
            }

            if (this.plvm.CurrentUser != null && this.plvm.CurrentUser.HaveFuelCard && !string.IsNullOrEmpty(this.plvm.CurrentUser.CardTypes))
            {
                // Counts the comma-separated card types, e.g. "A,B,C" gives 3 and the label reads
                // "Selected Fuel Cards (3)"; an empty entry between two commas still counts.
                var count = this.plvm.CurrentUser.CardTypes.Split(',').Count();
                this.plvm.ARVM.SelectedCards = "Selected Fuel Cards (" + count + ")";
                this.plvm.ARVM.PumpCards = this.plvm.CurrentUser.CardTypes;
            }
            else
            {
                // Without a fuel card or card list the label shows zero and PumpCards keeps its
                // previous value.
                this.plvm.ARVM.SelectedCards = "Selected Fuel Cards (0)";
            }

            this.plvm.ARVM.BannerImage = "ic_pump_locator_banner.jpg";
            this.pumpLocatorSearchGrid.SetSpinnerData(true);
        }

        private void SetImageButtonWidth()
        {
        }

        private void Arvm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ShowMap is handled: true shows the map view and marks it navigated, false does
            // the same for the list view, and neither branch hides the other view.
            if (e.PropertyName == "ShowMap")
            {
                if (plvm.ARVM.ShowMap)
                {
                    this.mapView.IsVisible = true;
                    mapView.IsNavigated = true;
                }
                else
                {
                    this.listView.IsVisible = true;
                    listView.IsNavigated = true;
                }
            }
        }

        public void SetChildhomeVisible()
        {
            childhomeview.IsVisible = true;
            childdirectionRouteStack.IsVisible = false;
            pumpLocatorSearchGrid.IsVisible = false;
            mapView.IsVisible = false;
            listView.IsVisible = false;
        }

        void OnTapped(object sender, EventArgs e)
        {
            Button button = sender as Button;
            // The button's text is the tab key, which OnTabChange lower-cases before matching.
            this.OnTabChange(button.Text.ToString());
        }

        public async void OnTabChange(string selectedTab)
        {
            int selectedIndex;
            bool showToast = true;
            childhomeview.IsVisible = false;
            // Maps tab names to child indices of the parent HomePage; 5 and 6 are handled here
            // instead of switching pages, and unknown names fall back to index 0 with the toast
            // still enabled.
            switch (selectedTab.ToLower())
            {
                case "offers":
                    selectedIndex = 1;
                    break;
                case "news":
                    selectedIndex = 2;
                    break;
                case "settings":
                    selectedIndex = 3;
                    break;
                case "contacts":
                    selectedIndex = 4;
                    break;
                case "nearestpump":
                    selectedIndex = 5;
                    break;
                case "mybreakdown":
                    selectedIndex = 6;
                    break;
                case "myserviceexpert":
                    selectedIndex = 0;
                    showToast = false;
                    break;
                default:
                    selectedIndex = 0;
                    break;
            }

            if (selectedIndex == 5)
            {
                childhomeview.IsVisible = true;
                // Disposing the loading dialog after the await closes it once route drawing
                // finishes or throws.
                using (var progress = UserDialogs.Instance.Loading("Loading"))
                {
                    await this.DrawSinglePoint();
                }
            }
            else if (selectedIndex == 6)
            {
                childhomeview.IsVisible = true;
                await DependencyService.Get<IAppHandler>().LaunchApp("MyRecovery.Expert://");
                Device.OpenUri(new Uri("breakdown://"));
            }
            else
            {
                // Any other tab switches the parent's current page; with no HomePage parent
                // nothing changes and childhomeview stays hidden from the start of the method.
                HomePage mp = this.Parent as HomePage;
                if (mp != null)
                {
                    mp.CurrentPage = mp.Children[selectedIndex];
                    this.pumpLocatorSearchGrid.IsVisible = true;
                    this.pumpLocatorSearchGrid.SetSpinnerData(showToast);
                }
            }
        }

        /// <summary>
        /// Puts the base routine's DirectionRootView in as the only child of the route stack and
        /// animates the stack to fill the page over 250 ms; a null result returns null and leaves
        /// the stack untouched.
        /// </summary>
        public override async Task<DirectionRootView> DrawSinglePoint(Position fromPos = null, string fromplace = "")
        {
            DirectionRootView directionRootView = await base.DrawSinglePoint(fromPos, fromplace);
            try
            {
                if (directionRootView == null)
                {
                    return null;
                }

                if (this.childdirectionRouteStack.Children != null && this.childdirectionRouteStack.Children.Count > 0)
                {
                    this.childdirectionRouteStack.Children.Clear();
                }
                this.childdirectionRouteStack.Children.Add(directionRootView);
                this.childdirectionRouteStack.IsVisible = true;
                childdirectionRouteStack.LayoutTo(new Rectangle(0, 0, this.Width, this.Height), 250, Easing.Linear);
            }
            catch (Exception)
            {
                // If placing the view throws, the same clear, add, show and animate steps run
                // again outside any handler, so a second failure reaches the caller.
                if (this.childdirectionRouteStack.Children != null && this.childdirectionRouteStack.Children.Count > 0)
                {
                    this.childdirectionRouteStack.Children.Clear();
                }
                this.childdirectionRouteStack.Children.Add(directionRootView);
                this.childdirectionRouteStack.IsVisible = true;

                childdirectionRouteStack.LayoutTo(new Rectangle(0, 0, this.Width, this.Height), 250, Easing.Linear);
            }
            return directionRootView;
        }

        protected override bool OnBackButtonPressed()
        {
            // Checks map, then list, then route stack and forwards the press to the first visible
            // one; returning true marks the press as handled, and the base behavior runs only when
            // none is visible.
            if (mapView.IsVisible)
            {
                mapView.BackbuttonPressed();
                return true;
            }
            else if (listView.IsVisible)
            {
                listView.BackbuttonPressed();
                return true;
            }
            else if (childdirectionRouteStack.IsVisible)
            {
                DirectionRoute.BackbuttonPressed();
                return true;
            }
            else
                return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Runs when the parent HomePage changes page: hides the child home and route views, shows
        /// the search grid and sets IsRefreshed on the shared Multipage.
        /// </summary>
        private void Handle_CurrentPageChanged()
        {
            childhomeview.IsVisible = false;
            childdirectionRouteStack.IsVisible = false;
            this.pumpLocatorSearchGrid.IsVisible = true;
            this.plvm.ARVM.Multipage.IsRefreshed = true;
        }

        public override void RefreshPage(bool showToast)
        {
            base.RefreshPage(showToast);
            // With the route stack hidden first, each of the two presses below goes to the map
            // view if visible, else the list view, else the base handler.
            childdirectionRouteStack.IsVisible = false;
            OnBackButtonPressed();
            OnBackButtonPressed();
            // Set to true after the base refresh whatever showToast was passed.
            ShowToastMessage = true;
        }
    }
}
