/*
 * Code-behind for a map screen of pump stations. It binds the custom map's functions, region,
 * routes and route-finished command to the view model, and lets the user filter stations through a
 * reusable popup. Tapping a station pin's callout fetches that station by id and opens a direction
 * panel in directionRouteStack. The back button goes to that panel while it is shown. Otherwise it
 * closes this view by cancelling any pending search and clearing the old route. The tap handlers
 * use plvm, which is set only when the binding context changes.
 */
using PelvoRio.Controls;
using PelvoRio.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using TK.CustomMap;
using Xamarin.Forms;

namespace PelvoRio
{
    public partial class PumpLocatorMapView : priroVel.Forms.Layout.NavigatingContentView
    {
        /// <summary>
        /// Created on the first filter tap and then kept, so earlier selections carry over to later
        /// openings.
        /// </summary>
        SelectMultipleBasePage<FilterItem> filterView;

        PopupPage filterPopup;

        PumpLocatorViewModel plvm;

        /// <summary>
        /// The direction panel currently shown. Each callout tap replaces it.
        /// </summary>
        DirectionRootView directionRoute;

        public PumpLocatorMapView()
        {
            InitializeComponent();
            try
            {
                //Build a position
                Position position = new Position(51.507351, -0.127758);
                mapView.CalloutClicked += MapView_CalloutClicked;
                // Route failures reported by the map are shown in an alert carrying the map's
                // error message.
                mapView.RouteCalculationFailed += (sender, e) =>
                {
                    App.Root.DisplayAlert("Error", e.Value.ErrorMessage, "OK");
                };

                //Build a map span From Center ann Radius
                MapSpan mapSpan = MapSpan.FromCenterAndRadius(position, Distance.FromMiles(5));
                 // Initial view is a five-mile radius around the fixed position, moved to without
                 // animation.
                 mapView.MoveToMapRegion(mapSpan, false);
            }
            catch (Exception)
            {
            }
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Cached for the tap handlers. It is null when the context is not a
            // PumpLocatorViewModel.
            plvm = BindingContext as PumpLocatorViewModel;

            // These paths resolve against the map's inherited binding context. On a later context
            // change, SetBinding replaces the earlier binding on the same property.
            mapView.SetBinding(TKCustomMap.MapFunctionsProperty, nameof(PumpLocatorViewModel.MapFunctions));
            mapView.SetBinding(TKCustomMap.MapRegionProperty, nameof(PumpLocatorViewModel.MapRegion));
            mapView.SetBinding(TKCustomMap.RoutesProperty, nameof(PumpLocatorViewModel.Routes));
            mapView.SetBinding(TKCustomMap.RouteCalculationFinishedCommandProperty, nameof(PumpLocatorViewModel.RouteCalculationFinishedCommand));
        }

        // Navigating Content Overridden Methods

        private void OnTapped(object sender, EventArgs e)
        {
            var ARVM = (BindingContext as PumpLocatorViewModel).ARVM;
            if (ARVM!=null &&  ARVM.cancelSearch != null)
            {
                // A pending search is stopped before the route is cleared and the view hidden.
                ARVM.cancelSearch.Cancel();
            }
            plvm.ARVM.ClearOldRoute();
            IsVisible = false;
            IsNavigated = false;
        }

        /// <summary>
        /// Shows the facility filter, built once; Done redraws the pins for the stations having any
        /// selected facility.
        /// </summary>
        private void OnFilterTapped(object sender, EventArgs e)
        {
            if (filterView == null)
            {
                filterView = new SelectMultipleBasePage<FilterItem>(plvm.ARVM.FilterItemList, nameof(FilterItem.Name));
                var done = new Button { Text = "Done" };
                done.Clicked += async (s, args) =>
                {
                    // The popup closes before the pin list is rebuilt from the current selection.
                    await App.Root.Navigation.PopPopupAsync();
                    plvm.RefresPumpList(filterView.GetSelection());
                };
                filterPopup = new PopupPage { Content = new Frame { Content = new StackLayout { Children = { filterView, done } } } };
            }
            App.Root.Navigation.PushPopupAsync(filterPopup);
        }

        private void MapView_CalloutClicked(object sender, TKGenericEventArgs<TKCustomMapPin> e)
        {
            // Without a connection only the alert appears. With one, only callouts on RoutePin
            // pins that carry a station open directions.
            if (!DependencyService.Get<priroVel.Forms.Network.INetworkConnection>().CheckNetworkConnection())
            {
                App.Current.DisplayAlert("No Internet Connection", "You are not connected to the internet, please check your data connection.", "OK");
            }
            else if (e.Value is RoutePin)
            { 
                PumpLocatorItems pl = (e.Value as RoutePin).PumpLocatorItem;
                if (pl != null)
                {
                    DrawSinglePoint(pl);
                }
            }
        }

        async void DrawSinglePoint(PumpLocatorItems pl)
        {
            NavigateToLocationVM lvm = new NavigateToLocationVM(plvm.ARVM, pl);

            // The station is fetched again by id. For id 42, the request is the GETLOCATIONSBYID
            // url followed by 42. A null result leaves SelectedItem as the constructor set it.
            var result = HttpConnection.GetstringData(Constants.UrlHelper(Constants.GETLOCATIONSBYID)+ pl.id.ToString());
            if (result!= null)
            {
                List<PumpLocatorItems> itemList = JsonConvert.DeserializeObject<List<PumpLocatorItems>>(result);
                if (itemList.Count > 0)
                {
                    lvm.SelectedItem = itemList[0];
                }
                else
                {
                    // An empty list returns here, leaving any open panel untouched.
                    App.Root.DisplayAlert(null, "Ther is problem in loading the station\n Please try again", "OK");
                    return;
                }
             }
            // Only one direction panel is kept, so BackbuttonPressed can forward to Children[0].
            if (directionRouteStack.Children != null && directionRouteStack.Children.Count > 0)
            {
                directionRouteStack.Children.Clear();
            }
            directionRoute = new DirectionRootView(lvm);
            directionRouteStack.Children.Add(directionRoute);
            directionRouteStack.IsVisible = true;

        }

        public override void BackbuttonPressed()
        {
            base.BackbuttonPressed();
            if (directionRouteStack.IsVisible)
            {
                // A child that is not a NavigatingContentView ignores the back press.
                var backableItem = directionRouteStack.Children[0] as priroVel.Forms.Layout.NavigatingContentView;
                if (backableItem != null)
                {
                    backableItem.BackbuttonPressed();
                }
            }
            else
            {
                // With no panel open, back closes the map view the same way the close tap does.
                OnTapped(stack, new EventArgs());
            }
        }
    }
}
