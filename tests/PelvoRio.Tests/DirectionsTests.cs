/*
 * Tests directions to a fuel station from four entry points: choosing a station in the pump
 * locator list, clicking a map pin's callout, the NearestPump toolbar item, and the NearestPump
 * button. SearchNear logs in and runs a town search in list or map mode. Shown waits until a
 * DirectionRootView heads the given stack and its NavigateToLocationVM has finished loading the
 * route. The tests also check that back presses and tab changes close these overlays innermost
 * first. The location is set through Start's gps argument, and the last test omits it.
 */
using System.Globalization;
using System.Linq;
using priroVel.Forms.Controls;
using StandInPhone;
using Xamarin.Forms;
using Xunit;
using static PelvoRio.Tests.Harness;
using ImageButton = priroVel.Forms.Controls.ImageButton;

namespace PelvoRio.Tests
{
    public class DirectionsTests
    {
        /// <summary>Logs in, searches near a place from the pump locator's search grid and waits for the stations.</summary>
        static PumplocatorPage SearchNear(string place, bool onMap)
        {
            Start();
            var page = (PumplocatorPage)LogIn().Children[0];
            Click(Descendant<Button>(page, button => button.Text == "Pumplocator"));
            var grid = page.FindByName<PumplocatorSearchGrid>("pumpLocatorSearchGrid");
            // The search waits until the radius options have arrived from the app.
            WaitUntil(() => grid.FindByName<CustomPicker>("searchRadiusPicker").ItemsSource?.Count > 0);
            grid.FindByName<LoginEntry>("TownEntry").Text = place;
            // Segment 1 shows the results on the map, and segment 0 shows them as a list.
            grid.FindByName<SegmentControl>("segment").SelectedSegment = onMap ? 1 : 0;
            Click(Descendant<ImageButton>(grid, button => button.Text == "search"));
            var plvm = (PumpLocatorViewModel)page.BindingContext;
            WaitUntil(() => !plvm.PumpListLoading && plvm.ListOfPumps.Count > 0);
            Settle();
            return page;
        }

        /// <summary>Waits for the directions view in the stack to have its route and steps loaded.</summary>
        static DirectionRootView Shown(Layout<View> stack)
        {
            // Both conditions must hold: a DirectionRootView heads the stack, and its view model
            // has stopped loading and has set the travel text.
            WaitUntil(() => stack.Children.FirstOrDefault() is DirectionRootView view && view.BindingContext is NavigateToLocationVM vm
                && !vm.IsDirectionLoading && vm.TravelTimeAndDistance != null);
            return (DirectionRootView)stack.Children[0];
        }

        static bool Shows(Element view, string text)
        {
            // True when any label below the view has exactly this text; a text that is only partly
            // equal does not count.
            return Descendant<Label>(view, label => label.Text == text) != null;
        }

        [Fact]
        public void SelectingAListedStationShowsItsDirectionsAndBackClosesInnermostFirst()
        {
            var page = SearchNear("Coventry", onMap: false);
            var list = page.FindByName<PumpListView>("listView");
            var station = ((PumpLocatorViewModel)page.BindingContext).ListOfPumps[0];
            // While offline, choosing a station must raise the no-internet alert; the same station
            // is then chosen again online.
            Phone.Online = false;
            list.FindByName<ListView>("listView").SelectedItem = station;
            Assert.Contains(Phone.Alerts, a => a.StartsWith("No Internet Connection"));
            Phone.Online = true;

            list.FindByName<ListView>("listView").SelectedItem = station;

            var stack = list.FindByName<StackLayout>("directionRouteStack");
            var view = Shown(stack);
            var vm = (NavigateToLocationVM)view.BindingContext;
            // The accepted card names are waited for, since they may appear after the route is
            // loaded.
            WaitUntil(() => Shows(view, "TruckLink"));
            Assert.True(view.FindByName<StackLayout>("addressStack").IsVisible);
            Assert.True(Shows(view, "Shell Coventry Central"));
            Assert.True(Shows(view, "FleetOne,") && Shows(view, "RoadKey,"));
            // Segment 0 switches from the station's address to the directions grid.
            view.FindByName<SegmentControl>("segment").SelectedSegment = 0;
            Assert.False(view.FindByName<StackLayout>("addressStack").IsVisible);
            Assert.True(view.FindByName<Grid>("directionGrid").IsVisible);
            // The searched town is the start address, shown with ", UK" after it.
            Assert.True(Shows(view, "Coventry, UK"));
            // An example of a matching value is "3.4 mi About 12 mins": one decimal place in
            // miles, then whole minutes.
            Assert.Matches(@"^\d+\.\d mi About \d+ mins$", vm.TravelTimeAndDistance);
            Assert.True(Shows(view, vm.TravelTimeAndDistance));
            var step = ((ViewCell)((ITemplatedItemsView<Cell>)view.FindByName<ListView>("directionList")).TemplatedItems[0]).View;
            // The last label of the first step is its distance, for example "0.3 miles".
            Assert.Matches(@"^\d+\.\d miles$", All<Label>(step).Last().Text);

            // The first press empties the directions stack and leaves the list shown; the second
            // press hides the list itself.
            Phone.Back();
            Assert.Empty(stack.Children);
            Assert.True(list.IsVisible);
            Phone.Back();
            Assert.False(list.IsVisible);
        }

        [Fact]
        public void APinCalloutShowsThatStationsDirectionsAndATabChangeClosesBothOverlays()
        {
            var page = SearchNear("Rugby", onMap: true);
            var home = (HomePage)page.Parent;
            var mapView = page.FindByName<PumpLocatorMapView>("mapView");
            var map = Descendant<PelvoRio.Controls.CustomeMap>(mapView);

            // Single requires exactly one route pin for station "1013".
            map.RaiseCalloutClicked(map.Pins.OfType<RoutePin>().Single(pin => pin.PumpLocatorItem?.id == "1013"));

            var view = Shown(mapView.FindByName<StackLayout>("directionRouteStack"));
            Assert.True(Shows(view, "Shell Rugby"));
            Assert.Equal("Rugby, UK", ((NavigateToLocationVM)view.BindingContext).StartAddress);
            // Switching to another tab and back must clear the directions and hide the map view.
            home.CurrentPage = home.Children[2];
            home.CurrentPage = page;
            Assert.Empty(mapView.FindByName<StackLayout>("directionRouteStack").Children);
            Assert.False(mapView.IsVisible);
        }

        [Fact]
        public void NearestPumpOpensDirectionsToTheNearestStationAndBackClosesThem()
        {
            Start(gps: "52.6369,-1.1398");
            var home = LogIn();
            var culture = CultureInfo.CurrentCulture;
            // Under de-DE the decimal separator is a comma, and the regex below accepts either
            // separator. The finally block restores the culture so that other tests are not
            // affected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                ((IMenuItemController)home.ToolbarItems.Single(item => item.Text == "NearestPump")).Activate();

                var stack = home.Children[0].FindByName<StackLayout>("childdirectionRouteStack");
                var view = Shown(stack);
                Assert.True(stack.IsVisible);
                Assert.True(Shows(view, "Esso Leicester Belgrave"));
                Assert.NotEmpty(((NavigateToLocationVM)view.BindingContext).Steps);
                // The leading digit is 0 to 4, so the nearest station must be under five miles
                // from the given fix.
                Assert.Matches(@"^[0-4][.,]\d mi", ((NavigateToLocationVM)view.BindingContext).TravelTimeAndDistance);

                Phone.Back();
                Assert.Empty(stack.Children);
                Assert.False(stack.IsVisible);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void OnTheSettingsTabNearestPumpShowsDirectionsThatBackClosesBeforeTheExitHint()
        {
            Start(gps: "52.6369,-1.1398");
            var home = LogIn();
            var page = (ProfileSettingsPage)home.Children[3];
            home.CurrentPage = page;

            ((IMenuItemController)home.ToolbarItems.Single(item => item.Text == "NearestPump")).Activate();

            // The directions stack on the settings tab is found as the last child of the page's
            // grid, not by a name.
            var stack = (StackLayout)((Grid)page.Content).Children.Last();
            Assert.True(Shows(Shown(stack), "Esso Leicester Belgrave"));
            Assert.True(stack.IsVisible);
            Settle(400);
            // This press closes the directions without the hint; only the next press shows the
            // hint.
            Phone.Back();
            Assert.Empty(stack.Children);
            Assert.False(stack.IsVisible);
            Assert.False(HasToast("Press Twice to Exit activity"));
            Settle(400);
            Phone.Back();
            Assert.True(HasToast("Press Twice to Exit activity"));
        }

        [Fact]
        public void NearestPumpWithLocationOffOpensNothing()
        {
            // Start is called without a gps argument, and the test expects the "Location is not
            // Enabled" alert.
            Start();
            var page = (PumplocatorPage)LogIn().Children[0];

            Click(Descendant<Button>(page, button => button.Text == "NearestPump"));

            WaitUntil(() => Phone.Alerts.Any(alert => alert.StartsWith("Location is not Enabled")));
            Settle();
            var stack = page.FindByName<StackLayout>("childdirectionRouteStack");
            Assert.Empty(stack.Children);
            Assert.False(stack.IsVisible);
            // The home view must stay shown, with no empty directions overlay left over it.
            Assert.True(page.FindByName<Grid>("childhomeview").IsVisible);
        }
    }
}
