/*
 * Drives the route and nearby-station search behind a pump locator screen: it checks the entered
 * places, geocodes them, and fills the station list, pins and route held by the
 * PumpLocatorViewModel passed to the constructor. AddRouteCommand is the entry point. It clears
 * the previous results, then AddRoute takes one of two paths: it searches around one place with
 * the distance chosen from MilesList, or, in journey mode, it boxes the driving route between two
 * places and queries stations box by box on a background task. LoadPumpList builds each request
 * from the toggles, the fuel card ids selected in the CardTypePopup, and IsDisplaySpinner, which
 * picks the endpoint set. The distance choices and the card list are fetched when the object is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using priroVel.Forms.Network;
using PelvoRio.Interface;
using System.Collections.ObjectModel;
using PelvoRio.RouteBoxer;
using System.Threading.Tasks;
using TK.CustomMap;
using TK.CustomMap.Overlays;
using System.Net.Http;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;
using Newtonsoft.Json;
using System.Text;
using System.Globalization;
using Position = Xamarin.Forms.Maps.Position;


namespace PelvoRio
{
    public class AddRouteViewModel : BaseViewModel
    {
        public ObservableCollection<PumpLocatorItems> PumpsList { get; set; } 

        /// <summary>
        /// These hold the last geocoded origin and destination. Both start at (0,0), the same value
        /// GetCordinates returns when geocoding finds nothing. The journey-mode background task
        /// reads these fields while it runs; it does not take copies.
        /// </summary>
        public Position frompos = new Position();
        public Position topos = new Position();
        /// <summary>
        /// This object owns the shared result state: ListOfPumps, Pins, Routes and the loading
        /// flags. It is assigned in the constructor after SetDistance and SetFuelCard have started.
        /// ClearOldRoute, AddRoute, GetCordinates and LoadPumpList dereference it without a null
        /// check.
        /// </summary>
        PumpLocatorViewModel PLVM;

        /// <summary>
        /// AddRouteCommand creates this source when it is null and sets it back to null in its
        /// finally block, so each command run gets a fresh one. AddRoute checks its token only
        /// once, before it touches the lists.
        /// </summary>
        public CancellationTokenSource cts;

        private bool _IsDisplaySpinner = true;
        public bool IsDisplaySpinner
        {
            get { return _IsDisplaySpinner; }
            // Showing the spinner hides the footer button on PLVM, and hiding the spinner shows
            // it. The null check covers sets made before the constructor assigns PLVM. The same
            // flag picks the endpoints in LoadPumpList, and when it is false SetPumpCards sends a
            // fixed card value.
            set
            {
                _IsDisplaySpinner = value;
                if (PLVM != null)
                    PLVM.IsDisplayFooterButton = !value;
                OnPropertyChanged(nameof(IsDisplaySpinner));
            }
        }


        private string _BannerImage = "ic_pump_locator_banner.jpg";
        public string BannerImage
        {
            get { return _BannerImage; }
            set
            {
                _BannerImage = value;
                OnPropertyChanged(nameof(BannerImage));
                // ThemeColor is computed from IsDisplaySpinner but is only announced here. Bound
                // views therefore refresh the colour when BannerImage is set, not when
                // IsDisplaySpinner changes.
                OnPropertyChanged(nameof(ThemeColor));

            }
        }


        public string ThemeColor
        {
            get
            {
                if (IsDisplaySpinner)
                {
                    return "#9CBE29";
                }
                else
                {
                    return "#606676";
                }
            }
        }

        private string _PumpCards = "";
        public string PumpCards
        {
            get { return _PumpCards; }
            set
            {
                _PumpCards = value;
                OnPropertyChanged(nameof(PumpCards));
            }
        }


        private string _SelectedCards="Selected Fuel Cards";
        public string SelectedCards
        {
            get { return _SelectedCards; }
            set
            {
                _SelectedCards = value;
                OnPropertyChanged(nameof(SelectedCards));
            }
        }
        private string _FromPlace;
        public string FromPlace
        {
            get { return _FromPlace; }
            set
            {
                _FromPlace = value;
                OnPropertyChanged(nameof(FromPlace));
            }
        }

        private string _ToPlace;
        public string ToPlace
        {
            get { return _ToPlace; }
            set
            {
                _ToPlace = value;
                OnPropertyChanged(nameof(ToPlace));
            }
        }

        /// <summary>
        /// AddRouteCommand reads this value through Convert.ToBoolean, so any nonzero value, such
        /// as 2, sets ShowMap to true, just as 1 does.
        /// </summary>
        private int _ListMapSwitch;
        public int ListMapSwitch
        {
            get { return _ListMapSwitch; }
            set
            {
                _ListMapSwitch = value;
                OnPropertyChanged(nameof(ListMapSwitch));
            }
        }


        private bool _ShowMap = true;
        public bool ShowMap
        {
            get { return _ShowMap; }
            set
            {
                _ShowMap = value;
                OnPropertyChanged(nameof(ShowMap));
            }
        }

        private bool _JourneyPlannerModeSwitch;
        public bool JourneyPlannerModeSwitch
        {
            get { return _JourneyPlannerModeSwitch; }
            set
            {
                _JourneyPlannerModeSwitch = value;
                OnPropertyChanged(nameof(JourneyPlannerModeSwitch));
            }
        }


        private bool _HGVFriendlyMode;
        public bool HGVFriendlyMode
        {
            get { return _HGVFriendlyMode; }
            set
            {
                _HGVFriendlyMode = value;
                OnPropertyChanged(nameof(HGVFriendlyMode));
            }
        }


        private bool _TwentyFourHourMode;
        public bool TwentyFourHourMode
        {
            get { return _TwentyFourHourMode; }
            set
            {
                _TwentyFourHourMode = value;
                OnPropertyChanged(nameof(TwentyFourHourMode));
            }
        }


        private bool _CoreSiteMode;
        public bool CoreSiteMode
        {
            get { return _CoreSiteMode; }
            set
            {
                _CoreSiteMode = value;
                OnPropertyChanged(nameof(CoreSiteMode));
            }
        }

        private ObservableCollection<Miles> _MilesList;
        public ObservableCollection<Miles> MilesList
        {
            get { return _MilesList; }
            set
            {
                _MilesList = value;
                // Setting the list also selects its first entry as the distance, so the value must
                // be non-null and hold at least one item. SetDistance assigns it only when the API
                // returned a list.
                DistanceMiles = _MilesList[0];
                OnPropertyChanged(nameof(MilesList));
            }
        }

        private Miles _DistanceMiles = new Miles();
        public Miles DistanceMiles
        {
            get { return _DistanceMiles; }
            set
            {
                // A null selection falls back to the first list entry when one exists. With no
                // list loaded, null is stored and AddRouteCommand rejects list-mode searches.
                // Until a list arrives, the initial non-null Miles object is used.
                if (value == null && MilesList != null && MilesList.Count() > 0)
                {
                    _DistanceMiles = MilesList[0];
                }
                else
                {
                    _DistanceMiles = value;
                }

                OnPropertyChanged(nameof(DistanceMiles));
            }
        }

        List<FuelCards> fuelCardsList;

        public List<FuelCards> FuelCardsList
        {
            get
            {
                return fuelCardsList;

            }
            set
            {
                fuelCardsList = value;
                OnPropertyChanged(nameof(FuelCardsList));
                // Reading Multipage creates the popup on first use, so assigning the card list
                // also builds the popup and refreshes its selectable items.
                Multipage.SetMultipleSelectList();
            }
        }

        List<FilterItem> _FilterItemList;

        public List<FilterItem> FilterItemList
        {
            get { return _FilterItemList; }
            set { _FilterItemList = value; OnPropertyChanged(nameof(FilterItemList)); }
        }

        private bool _IsExcludeSuperMarkeLayoutVisible;
        public bool IsExcludeSuperMarkeLayoutVisible
        {
            get { return _IsExcludeSuperMarkeLayoutVisible; }
            set { _IsExcludeSuperMarkeLayoutVisible = value; OnPropertyChanged(nameof(IsExcludeSuperMarkeLayoutVisible)); }
        }
        private bool _IschkExcludeSuperMarket;
        public bool IschkExcludeSuperMarket
        {
            get { return _IschkExcludeSuperMarket; }
            set { _IschkExcludeSuperMarket = value; OnPropertyChanged(nameof(IschkExcludeSuperMarket)); }
        }

        private bool _IsExcludeShellSiteLayoutVisible;
        public bool IsExcludeShellSiteLayoutVisible
        {
            get { return _IsExcludeShellSiteLayoutVisible; }
            set { _IsExcludeShellSiteLayoutVisible = value; OnPropertyChanged(nameof(IsExcludeShellSiteLayoutVisible)); }
        }
        private bool _IschkExcludeShellSite;
        public bool IschkExcludeShellSite
        {
            get { return _IschkExcludeShellSite; }
            set { _IschkExcludeShellSite = value; OnPropertyChanged(nameof(IschkExcludeShellSite)); }
        }





        #region Commands Section
        /// <summary>
        /// To Fetch list ofpump stations
        /// </summary>
        public Command AddRouteCommand
        {
            get
            {
                // Each read of this property returns a new Command. In journey mode AddRoute
                // returns as soon as the background box search has started. The finally block
                // below therefore clears IsLoading while PumpListLoading stays set until that task
                // ends.
                return new Command(async (obj) => {
                    // Clearing comes first, so a rejected or failed search leaves the map and list
                    // empty rather than showing the previous results.
                    ClearOldRoute();
                    if (!DependencyService.Get<INetworkConnection>().CheckNetworkConnection())
                    {
                        App.Current.DisplayAlert("No Internet Connection", "You are not connected to the internet, please check your data connection.", "OK");
                        return;
                    }
                    // Journey mode needs both places, and list mode needs the origin and a
                    // distance. Each rejection also resets PLVM's two loading flags.
                    if (JourneyPlannerModeSwitch)
                    {
                        if (string.IsNullOrWhiteSpace(FromPlace) || string.IsNullOrWhiteSpace(ToPlace))
                        {
                            DependencyService.Get<IToastText>().ShowToastText("Please enter mandatory fields", ToastLength.Long);

                            PLVM.IsLoading = false;
                            PLVM.PumpListLoading = false;
                            return;
                        }
                    }
                    if (!JourneyPlannerModeSwitch)
                    {
                        if (string.IsNullOrWhiteSpace(FromPlace) || DistanceMiles == null)
                        {
                            DependencyService.Get<IToastText>().ShowToastText("Please enter mandatory fields", ToastLength.Long);
                            PLVM.IsLoading = false;
                            PLVM.PumpListLoading = false;
                            return;
                        }
                    }

                    PLVM.IsLoading = true;
                    PLVM.PumpListLoading = true;
                    ShowMap = Convert.ToBoolean(ListMapSwitch);//listMapSwitch->1 so coverting it into boolean value as true otherwise 0 so coverting it into false

                    if (cts == null)
                    {
                        cts = new CancellationTokenSource();
                    }
                    try
                    {
                        // The catch handles only failures that AddRoute throws, including the
                        // cancellation exception from its token check. Failures it reports by
                        // returning false, such as a place that cannot be geocoded, get no alert
                        // here, because GetCordinates has already shown its own.
                        await AddRoute(cts.Token);
                        return;
                    }
                    catch (Exception ex)
                    {
                        PLVM.PumpListLoading = false;
                        App.Root.DisplayAlert("No Response", "Error while loading pumplist.", "OK");
                    }
                    finally
                    {
                        // Dropping the source makes the next run create a new one. The journey
                        // background task uses cancelSearch, not this source.
                        cts = null;
                        PLVM.IsLoading = false;
                    }
                });
            }
        }

        CardTypePopup multipage;

        /// <summary>
        /// The popup is created lazily and then reused. The same instance, with whatever selection
        /// it holds, serves later searches until FuelCardPopup replaces it.
        /// </summary>
        public CardTypePopup Multipage
        {
            get
            {
                if (multipage == null)
                {
                    multipage = new CardTypePopup(this);
                }
                return multipage;
            }
        }
        public Command FuelCardsPopup
        {
            get
            {

                return new Command(async () =>
                {
                    // The card list is fetched on demand when the constructor's fetch brought
                    // nothing. An empty reply counts as failure, so the popup never opens with
                    // nothing to pick.
                    if (FuelCardsList == null || FuelCardsList.Count <= 0)
                    {
                        IsLoading = true;
                        if (!await SetFuelCard())
                        {
                            IsLoading = false;
                            App.Root.DisplayAlert("No Response", "Error while loading pumplist.", "OK");
                            return;
                        }
                        IsLoading = false;
                    }
                    Multipage.SetMultipleSelectList();
                    // SetMultipleSelectList runs again before the push, so the popup reflects the
                    // current FuelCardsList even when no fetch happened.
                    App.Root.Navigation.PushPopupAsync(Multipage, true);
                });
            }
        }
        #endregion
        public AddRouteViewModel(PumpLocatorViewModel plvm)
        {
            // SetDistance is async void and SetFuelCard's task is not awaited, so both fetches may
            // finish after the constructor returns. MilesList and FuelCardsList then fill in
            // through their setters.
            SetDistance();
            SetFuelCard();
            PLVM = plvm;

            // Two of these keys, open24hours and hgv, share their names with request fields in
            // LoadPumpList. Those requests take their values from TwentyFourHourMode and
            // HGVFriendlyMode, not from this list.
            FilterItemList = new List<FilterItem>()
            {
                new FilterItem("carwash","carwash_unselected","carwash_selected","carwash_unselected"),
                new FilterItem("shop", "shop_unselected", "shop_selected", "shop_unselected"),
                new FilterItem("lpg", "lpg_unselected", "lpg_selected", "lpg_unselected"),
                new FilterItem("open24hours", "twentyfourseven_unselected", "twentyfourseven_selected", "twentyfourseven_unselected"),
                new FilterItem("hgv", "hgvpumps_unselected", "hgvpumps_selected", "hgvpumps_unselected")

            };
        }

        /// <summary>
        /// Each time new value is searched old values are cleared
        /// </summary>
        public void ClearOldRoute()
        {
            // This empties whichever ListOfPumps instance is current; list-mode LoadPumpList
            // replaces that instance after sorting. The map pins and drawn routes are cleared as
            // well.
            PLVM.ListOfPumps.Clear();
            PLVM.Routes.Clear();
            if (PLVM.Pins.Count > 0)
                PLVM.Pins.Clear();
        }

        /// <summary>
        /// To display distance dropdown menu
        /// </summary>
        private async void SetDistance()
        {
            // A null reply leaves MilesList unset, so DistanceMiles keeps its initial empty Miles
            // object.
            List<Miles> data = await App.PelvoRioAPI.GetMiles(Constants.UrlHelper(Constants.GETMILES));
            if (data != null)
            {
                MilesList = new ObservableCollection<Miles>(data);
            }
        }

        /// <summary>
        /// To fetch list of fuel cards - HP, SHELL etc
        /// </summary>
        private async Task<bool> SetFuelCard()
        {
            List<FuelCards> fuelCardsList = await App.PelvoRioAPI.GetCards(Constants.UrlHelper(Constants.CARDTYPES));
            if (fuelCardsList != null)
            {
                FuelCardsList = fuelCardsList;
            }
            // This returns false both for a null reply and for an empty list. An empty list is
            // still assigned: zero cards gives an empty FuelCardsList and a result of false.
            return fuelCardsList != null && fuelCardsList.Count > 0;
        }

        /// <summary>
        /// Fetch fuel station list for JourneyPlanner and PumpListSearch mode 
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        private async Task<bool> AddRoute(CancellationToken token)
        {
            PLVM.IsLoading = true;
            PLVM.PumpListLoading = true;

            // This throws OperationCanceledException when the command's source was cancelled,
            // before any list is touched. AddRouteCommand catches it and shows its error alert.
            token.ThrowIfCancellationRequested();
            if (PLVM.ListOfPumps.Count > 0)
                PLVM.ListOfPumps.Clear();
            if (PLVM.Pins.Count > 0)
                PLVM.Pins.Clear();


            if (JourneyPlannerModeSwitch)
            {
                DependencyService.Get<IAnalytics>().LogViews("PumpMapView");

                string fromPlaceUk = FromPlace;
                string toPlaceUk = ToPlace;
                // The suffix check ignores case and accepts ",uk" or ", uk". "Leeds" becomes
                // "Leeds, UK", while "Leeds, uk" stays as typed. GetCordinates repeats the same
                // check, so the suffix is never added twice, and the pin titles keep the text
                // without it.
                if (!FromPlace.ToLower().EndsWith(",uk") && !FromPlace.ToLower().EndsWith(", uk"))
                {
                    fromPlaceUk = FromPlace + ", UK";

                }
                if (!ToPlace.ToLower().EndsWith(",uk") && !ToPlace.ToLower().EndsWith(", uk"))
                {
                    toPlaceUk = ToPlace + ", UK";
                }
                frompos = await GetCordinates(fromPlaceUk);

                // GetCordinates returns (0,0) when geocoding fails, and that is taken as no
                // result; the list spinner stops as on the other early returns.
                if (frompos.Longitude == 0 && frompos.Latitude == 0)
                {
                    PLVM.PumpListLoading = false;
                    return false;
                }
                topos = await GetCordinates(toPlaceUk);

                if (topos.Longitude == 0 && topos.Latitude == 0)
                {
                    PLVM.PumpListLoading = false;
                    return false;
                }

                if (ShowMap)
                {
                    // The map is centred on the origin with a 5-mile radius before the route and
                    // its end pins are added. Both pins point at the same TKRoute object, which is
                    // also added to PLVM.Routes.
                    PLVM.MapFunctions.MoveToMapRegion(TK.CustomMap.MapSpan.FromCenterAndRadius(new TK.CustomMap.Position(frompos.Latitude, frompos.Longitude), TK.CustomMap.Distance.FromMiles(5)), true);
                    TKRoute route = new TKRoute
                    {
                        TravelMode = TKRouteTravelMode.Driving,
                        Source = new TK.CustomMap.Position(frompos.Latitude, frompos.Longitude),
                        Destination = new TK.CustomMap.Position(topos.Latitude, topos.Longitude),
                        LineWidth = 5,
                        Color = Color.FromRgb(0, 179, 253)
                    };
                    PLVM.Routes.Add(route);
                    PLVM.Pins.Add(
                   new RoutePin
                   { //Main route points
                       Route = route,
                       Title = FromPlace,
                       IsSource = true,
                       IsDraggable = false,
                       Position = new TK.CustomMap.Position(frompos.Latitude, frompos.Longitude),
                       ShowCallout = true,
                       DefaultPinColor = Color.Green,
                   });
                    PLVM.Pins.Add(
                  new RoutePin
                  { //Main route points
                      Route = route,
                      Title = ToPlace,
                      IsSource = false,
                      IsDraggable = false,
                      Position = new TK.CustomMap.Position(topos.Latitude, topos.Longitude),
                      ShowCallout = true,
                      DefaultPinColor = Color.Red,
                  });

                }

                // A fresh source on each journey search, and the one before is cancelled so its box
                // loop stops; cancelSearch is public so that other code can cancel the box loop
                // below.
                cancelSearch?.Cancel();
                var search = cancelSearch = new CancellationTokenSource();


                // The started task is not awaited, so AddRoute returns true while the route is
                // still being searched. The token passed to StartNew keeps the task from starting
                // if the search is cancelled before it is scheduled.
                Task.Factory.StartNew(async () =>
                {
                    // The directions lookup goes through a platform service using the two geocoded
                    // positions. A null reply, or one with no routes, only stops the spinner and
                    // shows no message.
                    GeoCoderResponse geoCoderResponse = DependencyService.Get<IFetchLocation>().GetGeocoderResponse(frompos.Latitude, frompos.Longitude, topos.Latitude, topos.Longitude);
                    if (geoCoderResponse != null)
                    {
                        if (geoCoderResponse.routes.Count > 0)
                        {
                            // Only the first route is used. Its encoded overview polyline is
                            // decoded to points, and RouteBoxer covers that path with boxes, with
                            // 0.5 passed as its second argument.
                            List<RouteBoxer.RouteBoxer.LatLng> path = RouteBoxer.RouteBoxer.DecodePath(geoCoderResponse.routes[0].overview_polyline.points);
                            RouteBoxer.RouteBoxer routeBoxer = new RouteBoxer.RouteBoxer();
                            List<RouteBoxer.RouteBoxer.LatLngBounds> unfilteredBoxes = routeBoxer.Boxes(path, 0.5);
                            search.Token.ThrowIfCancellationRequested();
                            // Card ids are computed once here and again in each LoadPumpList call,
                            // so a selection change during the loop affects the later boxes.
                            SetPumpCards();
                            // Each box is queried only at its south-west and north-east corners,
                            // with the fixed distance that LoadPumpList sends in journey mode. Ten
                            // boxes give twenty requests, made one after another.
                            foreach (RouteBoxer.RouteBoxer.LatLngBounds box in unfilteredBoxes)
                            {
                                if (search.Token.IsCancellationRequested)
                                {
                                    PLVM.PumpListLoading = false;
                                    return;
                                }
                                // Each load runs on the main thread and is awaited, so the shared
                                // list is changed there, one load at a time; LoadPumpList skips ids
                                // already listed, so neighbouring boxes add a station once.
                                await Device.InvokeOnMainThreadAsync(() => LoadPumpList(box.SouthWest.Lat, box.SouthWest.Lng, frompos, topos));
                                await Device.InvokeOnMainThreadAsync(() => LoadPumpList(box.NorthEast.Lat, box.NorthEast.Lng, frompos, topos));
                                Task.Delay(1);
                            }
                            PLVM.PumpListLoading = false;
                        }
                        else
                            PLVM.PumpListLoading = false;
                    }
                    else
                        PLVM.PumpListLoading = false;
                }, search.Token);
            }
            else
            {
                DependencyService.Get<IAnalytics>().LogViews("PumpListView");
                // List mode passes FromPlace unchanged, and GetCordinates adds the UK suffix
                // itself.
                frompos = await GetCordinates(FromPlace);

                // GetCordinates signals failure by clearing PLVM.IsLoading, both when there is no
                // usable result and when an exception occurs. That flag, not the returned
                // position, decides whether to go on here; journey mode tests the position
                // instead.
                if (!PLVM.IsLoading)
                {
                    PLVM.PumpListLoading = false;
                    return false;
                }
                if (ShowMap)
                {
                    // The map move is posted to the main thread and not awaited, so the origin pin
                    // below can be added before the region changes.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        PLVM.MapFunctions.MoveToMapRegion(TK.CustomMap.MapSpan.FromCenterAndRadius(new TK.CustomMap.Position(frompos.Latitude, frompos.Longitude), TK.CustomMap.Distance.FromMiles(5)), true);
                    });
                    PLVM.Pins.Add(
                      new RoutePin
                      {
                          IsSource = true,
                          IsDraggable = false,
                          Position = new TK.CustomMap.Position(frompos.Latitude, frompos.Longitude),
                          Title = FromPlace,
                          ShowCallout = true,
                          DefaultPinColor = Color.Blue,
                      });
                }

                // The origin is both the search point and the distance reference, so each
                // station's distance is measured from the place the user searched.
                await LoadPumpList(frompos.Latitude, frompos.Longitude, frompos, frompos);
                Task.Delay(100);
                PLVM.PumpListLoading = false;
            }
            return true;
        }

        public CancellationTokenSource cancelSearch;
        /// <summary>
        /// Gets cordinates for Geocoding
        /// </summary>
        /// <param name="place">Entered address</param>
        /// <returns></returns>
        private async Task<Position> GetCordinates(string place)
        {

            // The position starts at (0,0) and is returned unchanged when the geocoder yields no
            // positions or throws. Callers treat that value, or a cleared PLVM.IsLoading, as
            // failure.
            Position returnPos = new Position();
            Xamarin.Forms.Maps.Geocoder geocoder = new Xamarin.Forms.Maps.Geocoder();
            try
            {


                // A null place throws here, and the catch reports it. Callers check for blank text
                // before they call.
                if (!place.ToLower().EndsWith(",uk") && !place.ToLower().EndsWith(", uk"))
                {
                    place = place + ", UK";
                }
                var approximateLocations = await geocoder.GetPositionsForAddressAsync(place);
                // Only the first approximate match is kept.
                foreach (var position in approximateLocations)
                {
                    returnPos = position;
                    break;
                }
                // A coordinate of exactly zero on either axis counts as inexact. A result of
                // (51.5, 0) shows the alert and clears PLVM.IsLoading, and that position is still
                // returned to the caller.
                if (returnPos.Latitude == 0 || returnPos.Longitude == 0)
                {
                    await App.Root.DisplayAlert("Alert", "Please enter an exact location", "OK");
                    PLVM.IsLoading = false;
                }

            }
            catch (Exception ex)
            {
                await App.Root.DisplayAlert("Alert", "Something went wrong, unable to get the location for entered places ", "OK");
                PLVM.IsLoading = false;
            }
            return returnPos;
        }


        public bool StopSearching=false;
        /// <summary>
        /// To add all fuel station data into a list 
        /// </summary>
        /// <param name="lattitude">lattitude used to call api for a given lat long</param>
        /// <param name="langitude">langitude used to call api for a given lat long</param>
        /// <param name="fromPos"></param>
        /// <param name="toPos">Used to calculate distance along journey for fuelstation</param>
        /// <returns></returns>
        internal async Task<bool> LoadPumpList(double lattitude, double langitude, Position fromPos, Position toPos)
        {
            SetPumpCards();
            string Url = "";

            string strPostParam = "";
            // Both bodies are built by string concatenation with the same fields. They differ only
            // in the distance, a fixed "1.5" in journey mode and DistanceMiles.Value otherwise,
            // and in the endpoint. Coordinates use the invariant culture, so 51.5 is sent as
            // "51.5" even where the device writes "51,5". The three toggles go out as "0" or "1"
            // through Convert.ToInt16, the two exclude flags as "True" or "False", and PumpCards
            // as is, such as "4,12".
            if (JourneyPlannerModeSwitch)
            {
                strPostParam = "{ \"cardtypes\" : \"" + PumpCards + "\", \"corelocation\" : \"" + Convert.ToInt16(CoreSiteMode).ToString() + "\", \"distance\" : \"1.5\", \"hgv\" : \"" + Convert.ToInt16(HGVFriendlyMode).ToString() + "\", \"lat\" : \"" + lattitude.ToString(CultureInfo.InvariantCulture) + "\"," +
                      "\"loctype\" : \"0\", \"lon\" : \"" + langitude.ToString(CultureInfo.InvariantCulture) + "\", \"open24hours\" : \"" + Convert.ToInt16(TwentyFourHourMode).ToString() + "\", " +
                      "\"excludesupermarket\":\"" + IschkExcludeSuperMarket.ToString() + "\",\"excludeshellsite\":\"" + IschkExcludeShellSite.ToString() + "\"}";
                // IsDisplaySpinner picks between two endpoint constants within each mode.
                Url = IsDisplaySpinner ? Constants.UrlHelper(Constants.FROMTOPOSTCODE) : Constants.UrlHelper(Constants.FROMTOMSEPOSTCODE);
            }
            else
            {
                strPostParam = "{ \"cardtypes\" : \"" + PumpCards + "\", \"corelocation\" : \"" + Convert.ToInt16(CoreSiteMode).ToString() + "\", \"distance\" : \"" + DistanceMiles.Value.ToString() + "\", \"hgv\" : \"" + Convert.ToInt16(HGVFriendlyMode).ToString() + "\", \"lat\" : \"" + lattitude.ToString(CultureInfo.InvariantCulture) + "\", \"loctype\" : \"0\", \"lon\" : \"" + langitude.ToString(CultureInfo.InvariantCulture) + "\", \"open24hours\" : \"" + Convert.ToInt16(TwentyFourHourMode).ToString() + "\", " +
                         "\"excludesupermarket\":\"" + IschkExcludeSuperMarket.ToString() + "\",\"excludeshellsite\":\"" + IschkExcludeShellSite.ToString() + "\"}";
                Url = IsDisplaySpinner ? Constants.UrlHelper(Constants.SINGLEPOSTCODE) : Constants.UrlHelper(Constants.SINGLEMSEPOSTCODE);
            }

            StringContent sendContent = new StringContent(strPostParam, Encoding.UTF8, "application/json");
            // PostData returns the response directly. A missing response, or any status other than
            // 200, makes this call return false with nothing added.
            HttpResponseMessage result = HttpConnection.PostData(Url, sendContent);
            if (result == null)
                return false;
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
                return false;
            var data = await result.Content.ReadAsStringAsync();

            RootObject list = JsonConvert.DeserializeObject<RootObject>(data);

            // list.response.docs is read without a null check, so the body must deserialize to an
            // object that has those members.
            foreach (var doc in list.response.docs)
            {
                // The id check comes before both the pin and the list entry, so a repeated station
                // adds neither.
                if (PLVM.ListOfPumps.FirstOrDefault(item => item.id == doc.id) == null)
                {
                    if (ShowMap)
                    {
                        // The icon name comes from the brand, lowercased, with spaces removed and
                        // hyphens turned into underscores. "Abc Fuel-Co" looks for
                        // "abcfuel_co_pin" and uses "abcfuel_co_pin.png" if the platform file
                        // helper finds it; otherwise it uses generic_pin.png. A null brand throws
                        // here.
                        string iconName = doc.brand.ToLower().Replace(" ", "");
                        iconName = iconName.Replace("-", "_");
                        bool exists = DependencyService.Get<IFileHelper>().IsFileExist(iconName + "_pin");
                        string imagepath = "generic_pin.png";
                        if (exists)
                        {
                            imagepath = iconName + "_pin.png";
                        }
                        // Pins are posted to the main thread, while the list entry below is added
                        // at once, so the list can fill before its pins appear.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            PLVM.Pins.Add(
                           new RoutePin
                           {
                               IsSource = false,
                               IsDraggable = false,
                               Title = doc.sitename,
                               IsCalloutClickable = true,
                               Subtitle = doc.fulladdress,
                               Position = new TK.CustomMap.Position(Convert.ToDouble(doc.latitude, CultureInfo.InvariantCulture), Convert.ToDouble(doc.longitude, CultureInfo.InvariantCulture)),
                               ShowCallout = true,
                               Image = imagepath,
                               PumpLocatorItem = doc
                           });
                        });
                    }

                    // Only list mode computes and shows a distance, measured from fromPos.
                    // Coordinates that fail to parse become 0.
                    if (!JourneyPlannerModeSwitch)
                    {
                        double lat, lon;
                        double.TryParse(doc.latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out lat);
                        double.TryParse(doc.longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out lon);
                        TK.CustomMap.Position p1 = new TK.CustomMap.Position(fromPos.Latitude, fromPos.Longitude);
                        TK.CustomMap.Position p2 = new TK.CustomMap.Position(lat, lon);
                        doc.distainMiles = p1.DistanceTo(p2, true);
                        doc.Showdistance = true;
                    }

                    PLVM.ListOfPumps.Add(doc);
                }
            }
            // Sorting runs after each list-mode call that gets an OK response. The sorted copy
            // replaces ListOfPumps as a new collection instead of reordering the bound one, and
            // journey mode keeps the order of arrival.
            if (!JourneyPlannerModeSwitch)
            {
                List<PumpLocatorItems> pumps = PLVM.ListOfPumps.ToList();
                BubbleSort(pumps);
                PLVM.ListOfPumps = new ObservableCollection<PumpLocatorItems>(pumps);
            }

            return true;
        }
        PumpLocatorItems NearestPumpItems;
        int count;

        /// <summary>
        /// Set each selected card id in a comma separated string, or 19 when the spinner is hidden
        /// </summary>
        private void SetPumpCards()
        {
            // If ids 4 and 12 are selected, the loop builds "4,12," and the trim gives "4,12"; no
            // selection gives an empty string. The Multipage getter creates the popup on demand,
            // so the null check always passes.
            if (!IsDisplaySpinner)
            {
                PumpCards = "19";
            }
            else
            {
                if (Multipage != null)
                {
                    String cards = "";
                    foreach (var item in Multipage.SelecteMultiPage.GetSelection())
                    {
                        cards = cards + (item.ID).ToString() + ",";
                    }
                    if (string.IsNullOrWhiteSpace(cards))
                        cards = "";
                    PumpCards = cards.TrimEnd(',');
                }
            }
        }

        /// <summary>
        ///  Arranges stations in ascending by distanceMiles 
        /// </summary>
        /// <param name="arr">List of stations</param>
        public static void BubbleSort(List<PumpLocatorItems> arr)
        {
            // The list is sorted in place and stably, because a swap happens only when the left
            // distance is strictly larger. Removing left and reinserting it at sort swaps the two
            // neighbours. Each pass carries the largest remaining distance to index write: [3, 1,
            // 2] becomes [1, 3, 2] and then [1, 2, 3] on the first pass.
            for (int write = arr.Count - 1; write >= 0; write--)
            {
                for (int sort = 1; sort <= write; sort++)
                {
                    PumpLocatorItems left = arr[sort - 1];
                    PumpLocatorItems right = arr[sort];
                    if (left.distainMiles > right.distainMiles)
                    {
                        arr.Remove(left);
                        arr.Insert(sort, left);
                    }
                }
            }
        }

        /// <summary>
        /// used to display pop up for fuel card ype selection 
        /// </summary>
        public void FuelCardPopup()
        {
            // This replaces the lazily created popup with a new one bound to this view model.
            // Later reads of Multipage, including the card ids that SetPumpCards reads, use the
            // new instance.
            multipage = new CardTypePopup(this);
        }


    }
}
