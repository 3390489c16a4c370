using System;
using System.Collections.Generic;
using System.Linq;
using priroVel.Forms.Controls;
using StandInPhone;
using Xamarin.Forms;
using Xunit;
using static PelvoRio.Tests.Harness;
using ImageButton = priroVel.Forms.Controls.ImageButton;

namespace PelvoRio.Tests
{
    public class PumpLocatorTests
    {
        /// <summary>
        /// Logs in (through LoginPage, or by a start with a saved login, where HomePage is the main
        /// page), taps the "Pumplocator" home tile and waits for the distance list.
        /// </summary>
        static PumplocatorPage OpenSearch(bool savedLogin = false)
        {
            // With a saved login, the start goes straight to HomePage inside the app's
            // NavigationPage, so there is no login page for LogIn to use.
            var app = savedLogin ? Start(savedEmail: DemoEmail, savedPassword: DemoPassword) : Start();
            var home = savedLogin ? (HomePage)((NavigationPage)app.MainPage).CurrentPage : LogIn();
            var page = (PumplocatorPage)home.Children[0];
            Click(Descendant<Button>(page, button => button.Text == "Pumplocator"));
            // The form counts as ready once the radius picker has options.
            WaitUntil(() => InGrid<CustomPicker>(page, "searchRadiusPicker").ItemsSource?.Count > 0);
            return page;
        }

        static T InGrid<T>(PumplocatorPage page, string name)
        {
            // Controls inside the search grid are looked up on the grid itself rather than on the
            // page.
            return page.FindByName<PumplocatorSearchGrid>("pumpLocatorSearchGrid").FindByName<T>(name);
        }

        static PumpLocatorViewModel Search(PumplocatorPage page)
        {
            Click(Descendant<ImageButton>(page, button => button.Text == "search"));
            var plvm = (PumpLocatorViewModel)page.BindingContext;
            // Waits until both flags are clear, then settles so updates posted to the main thread
            // after loading are applied too.
            WaitUntil(() => !plvm.PumpListLoading && !plvm.IsLoading);
            Settle();
            return plvm;
        }

        /// <summary>Searches stations along the journey from Coventry to Rugby, shown on the map.</summary>
        static PumpLocatorViewModel SearchJourneyOnTheMap(PumplocatorPage page)
        {
            // Turning the switch on shows the From and To entries, taken in tree order as the
            // visible LoginEntry controls.
            Descendant<CustomSwitch>(page).IsToggled = true;
            var fromAndTo = All<LoginEntry>(page).Where(entry => entry.IsVisible).ToList();
            fromAndTo[0].Text = "Coventry";
            fromAndTo[1].Text = "Rugby";
            // Segment 1 shows the results on the map view, which the journey tests then check is
            // visible.
            InGrid<SegmentControl>(page, "segment").SelectedSegment = 1;
            return Search(page);
        }

        [Fact]
        public void SearchNearATownListsItsStationsNearestFirstWithTheChosenCardAndToggle()
        {
            var page = OpenSearch();
            InGrid<LoginEntry>(page, "TownEntry").Text = "Coventry";
            var picker = InGrid<CustomPicker>(page, "searchRadiusPicker");
            // Picks the 25-mile option by value; if no such radius is offered, FindIndex gives -1,
            // which means no selection.
            picker.SelectedIndex = picker.ItemsSource.Cast<Miles>().ToList().FindIndex(m => m.Value == 25);
            Click(InGrid<ExtendedButton>(page, "fuelCard"));
            WaitUntil(() => Phone.ShownPage() is CardTypePopup);
            var popup = (CardTypePopup)Phone.ShownPage();
            // The popup opens with FleetOne preselected. The test swaps it for RoadKey, leaving
            // one card, as the button text then reports.
            Assert.Equal(new[] { "FleetOne" }, popup.SelecteMultiPage.GetSelection().Select(card => card.CardName));
            popup.SelecteMultiPage.WrappedItems.Single(w => w.Item.CardName == "FleetOne").IsSelected = false;
            popup.SelecteMultiPage.WrappedItems.Single(w => w.Item.CardName == "RoadKey").IsSelected = true;
            Click(Descendant<Button>(popup, button => button.Text == "Done"));
            WaitUntil(() => !(Phone.ShownPage() is CardTypePopup));
            Assert.Equal("Selected Fuel Cards (1)", InGrid<ExtendedButton>(page, "fuelCard").Text);
            Tap(All<CustomRadioButton>(page).ElementAt(1));

            var plvm = Search(page);

            Assert.True(page.FindByName<PumpListView>("listView").IsVisible);
            var ids = plvm.ListOfPumps.Select(p => p.id).ToList();
            // Only two stations match, nearest first; the first row shows its distance and then
            // its site name.
            Assert.Equal(new[] { "1005", "1007" }, ids);
            Assert.True(plvm.ListOfPumps[0].distainMiles < plvm.ListOfPumps[1].distainMiles);
            var row = ((ViewCell)((ITemplatedItemsView<Cell>)page.FindByName<PumpListView>("listView").FindByName<ListView>("listView")).TemplatedItems[0]).View;
            Assert.Equal(new[] { "2.3 miles", "Jet Walsgrave" }, All<Label>(row).Select(label => label.Text));
        }

        [Fact]
        public void SearchWithoutAPlaceIsRefused()
        {
            var page = OpenSearch();
            Search(page);
            // With no place entered, the search is refused with a toast and the result list stays
            // hidden.
            Assert.True(HasToast("Please enter mandatory fields"));
            Assert.False(page.FindByName<PumpListView>("listView").IsVisible);
        }

        [Theory]
        [InlineData("Exeter", null)]
        [InlineData("Atlantis", "Alert | Please enter an exact location -> OK")]
        public void SearchThatFindsNothingShowsTheErrorMessageAndStopsLoading(string place, string alert)
        {
            var page = OpenSearch(savedLogin: true);
            InGrid<LoginEntry>(page, "TownEntry").Text = place;
            var plvm = Search(page);
            var list = page.FindByName<PumpListView>("listView");
            Assert.True(list.IsVisible);
            Assert.Empty(plvm.ListOfPumps);
            Assert.False(list.FindByName<ActivityIndicator>("activityIndicator").IsVisible);
            Assert.True(Descendant<Label>(list, label => label.Text == "There are no stations matching your search and selected fuelcards").IsVisible);
            // Exeter finds no stations and raises no alert; Atlantis also raises the
            // exact-location alert. For Exeter, alert is null, and Contains(null) is false unless
            // a null was recorded, so the assert expects no match.
            Assert.Equal(alert != null, Phone.Alerts.Contains(alert));
        }

        [Fact]
        public void JourneyListsStationsAlongTheRouteAndDrawsIt()
        {
            var page = OpenSearch();
            var offMainThread = false;
            var main = System.Threading.Thread.CurrentThread;
            ((PumpLocatorViewModel)page.BindingContext).ListOfPumps.CollectionChanged += (s, e) => offMainThread |= System.Threading.Thread.CurrentThread != main;
            var plvm = SearchJourneyOnTheMap(page);
            Assert.False(offMainThread);

            var mapView = page.FindByName<PumpLocatorMapView>("mapView");
            var map = Descendant<PelvoRio.Controls.CustomeMap>(mapView);
            Assert.True(mapView.IsVisible);
            Assert.True(Assert.Single(plvm.Routes).IsCalculated);
            var pins = map.Pins.OfType<RoutePin>().ToList();
            // The two route pins without a station are the journey's ends; every other pin is one
            // of the listed stations, and each is listed once.
            Assert.Equal(new[] { "Coventry", "Rugby" }, pins.Where(pin => pin.PumpLocatorItem == null).Select(pin => pin.Title));
            var ids = plvm.ListOfPumps.Select(p => p.id).ToList();
            Assert.Equal(ids.Distinct(), ids);
            Assert.Equal(ids.OrderBy(id => id), pins.Where(pin => pin.PumpLocatorItem != null).Select(pin => pin.PumpLocatorItem.id).OrderBy(id => id));
            // Superset passes when the listed ids include both 1001 and 1013.
            Assert.Superset(new HashSet<string> { "1001", "1013" }, ids.ToHashSet());
            Assert.All(plvm.ListOfPumps, p => Assert.True(OffLineKm(p, 52.4068, -1.5197, 52.3709, -1.2650) < 4, p.sitename));
        }

        /// <summary>Kilometres from a station to the straight line between two places.</summary>
        static double OffLineKm(PumpLocatorItems p, double lat1, double lon1, double lat2, double lon2)
        {
            // Flat approximation: 111.2 km per degree of latitude, and that times cos(lat1) per
            // degree of longitude. In the journey test cos(52.4068°) ≈ 0.610, so a degree of
            // longitude is about 67.8 km and the segment runs about 17.3 km east and 4.0 km south,
            // roughly 17.7 km long.
            double kmLat = 111.2, kmLon = 111.2 * Math.Cos(lat1 * Math.PI / 180);
            double x = (double.Parse(p.longitude) - lon1) * kmLon, y = (double.Parse(p.latitude) - lat1) * kmLat;
            double dx = (lon2 - lon1) * kmLon, dy = (lat2 - lat1) * kmLat;
            // t is the station's projection onto the segment as a fraction of its length. Clamping
            // it to 0..1 measures stations beyond either end to the nearer end instead of to the
            // endless line.
            double t = Math.Clamp((x * dx + y * dy) / (dx * dx + dy * dy), 0, 1);
            return Math.Sqrt(Math.Pow(x - t * dx, 2) + Math.Pow(y - t * dy, 2));
        }

        [Fact]
        public void LocationButtonFillsThePlaceFromTheGps()
        {
            var page = OpenSearch();
            var findLocation = Descendant<Button>(page, button => button.Text == "Find Current Location?");
            // A position near Rugby must be turned into that town in the entry. With no GPS fix,
            // the app must show the location-disabled alert instead.
            Phone.Gps = new PelvoRio.Geolocator.Abstractions.Position { Latitude = 52.372, Longitude = -1.262 };
            Click(findLocation);
            WaitUntil(() => InGrid<LoginEntry>(page, "TownEntry").Text == "Rugby");

            Phone.Gps = null;
            Click(findLocation);
            WaitUntil(() => Phone.Alerts.Any(alert => alert.StartsWith("Location is not Enabled")));
        }

        [Fact]
        public void MapFilterKeepsOnlyStationsWithAChosenFacilityAndOneRoute()
        {
            var page = OpenSearch();
            var plvm = SearchJourneyOnTheMap(page);
            var mapView = page.FindByName<PumpLocatorMapView>("mapView");
            var map = Descendant<PelvoRio.Controls.CustomeMap>(mapView);
            var all = plvm.ListOfPumps.Count;
            // At least one station has neither facility, so the filter below must drop something.
            Assert.Contains(plvm.ListOfPumps, p => !p.lpg && !p.open24hours);

            void Filter(params string[] names)
            {
                Click(Descendant<ImageButton>(mapView, button => button.Text == "Filter"));
                WaitUntil(() => Phone.ShownPage() is Rg.Plugins.Popup.Pages.PopupPage);
                var filterView = Descendant<PelvoRio.Views.SelectMultipleBasePage<FilterItem>>(Phone.ShownPage());
                // Selects exactly the named facilities; with no names, every item is cleared.
                filterView.WrappedItems.ForEach(w => w.IsSelected = names.Contains(w.Item.Name));
                Click(Descendant<Button>(Phone.ShownPage(), button => button.Text == "Done"));
                WaitUntil(() => !(Phone.ShownPage() is Rg.Plugins.Popup.Pages.PopupPage));
            }

            Filter("lpg", "open24hours");
            var stations = map.Pins.OfType<RoutePin>().Where(pin => pin.PumpLocatorItem != null).Select(pin => pin.PumpLocatorItem).ToList();
            Assert.NotEmpty(stations);
            // The remaining pins are the stations with LPG or 24-hour opening, in list order.
            Assert.Equal(plvm.ListOfPumps.Where(p => p.lpg || p.open24hours), stations);
            Filter();
            // Clearing the filter restores every station pin, and the route is still drawn just
            // once.
            Assert.Equal(all, map.Pins.OfType<RoutePin>().Count(pin => pin.PumpLocatorItem != null));
            Assert.Single(plvm.Routes);
        }
    }
}
