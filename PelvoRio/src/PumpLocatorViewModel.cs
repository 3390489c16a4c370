/*
 * Holds the map state behind a fuel pump locator page: tile source, pins, routes, region, and the
 * pump list with its loading and error flags. Refresh resets the routes, pins and pump list and
 * primes the shared AddRouteViewModel with the user's fuel card summary. RefresPumpList then
 * rebuilds every pin through DrawRoutes. DrawRoutes adds the start pin (and in journey mode the
 * destination and route) followed by one pin per pump that passes the selected filters. Commands
 * bound by the map view recentre on pins, fit the region to a finished route or open external
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TK.CustomMap;
using TK.CustomMap.Interfaces;
using TK.CustomMap.Overlays;
using Xamarin.Forms;

namespace PelvoRio
{
    public class PumpLocatorViewModel : BaseViewModel
    {
        /// <summary>
        /// Tiles are fetched from a URL template with placeholders {2}/{0}/{1} as path segments;
        /// the remaining arguments set 256 by 256 pixel tiles and the bounds 0 and 18.
        /// </summary>
        private TKTileUrlOptions _tileUrlOptions = new TKTileUrlOptions("http://a.tile.openstreetmap.org/{2}/{0}/{1}.png", 256, 256, 0, 18);
        public TKTileUrlOptions TilesUrlOptions { get => _tileUrlOptions; set { if (_tileUrlOptions != value) { _tileUrlOptions = value; OnPropertyChanged(); } } }
        ObservableCollection<PumpLocatorItems> listOfPumps = new ObservableCollection<PumpLocatorItems>();

        public ObservableCollection<PumpLocatorItems> ListOfPumps
        {
            get { return listOfPumps; }
            set { listOfPumps = value; OnPropertyChanged(); }
        }

        private bool _PumpListLoading;
        public bool PumpListLoading
        {
            get { return _PumpListLoading; }
            // Starting a load hides the error message; ending a load shows it only when no pumps
            // arrived, so an empty result surfaces as an error.
            set
            {
                _PumpListLoading = value;
                OnPropertyChanged();
                if (value)
                {
                    ShowErrorMessage = false;
                }
                else
                {
                    if (ListOfPumps.Count <= 0)
                    {
                        ShowErrorMessage = true;
                    }
                }
            }
        }

        bool _ShowErrorMessage;
        public bool ShowErrorMessage
        {
            get { return _ShowErrorMessage; }
            set
            {
                _ShowErrorMessage = value;
                OnPropertyChanged();
            }
        }
        bool _IsDisplayFooterButton = true;

        public bool IsDisplayFooterButton
        {
            get { return _IsDisplayFooterButton; }
            set
            {
                _IsDisplayFooterButton = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Refresh runs here so Routes, Pins and ListOfPumps are non-null before any binding reads
        /// them.
        /// </summary>
        public PumpLocatorViewModel()
        {
            Refresh();
        }

        /// <summary>
        /// Each refresh replaces the collections with new instances, so views bound to the old ones
        /// see a property change rather than item removals.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            Routes = new ObservableCollection<TKRoute>();
            // An existing empty pin collection is kept; only a null or populated one is replaced.
            if (Pins == null || Pins.Count > 0)
            {
                Pins = new ObservableCollection<TKCustomMapPin>();
            }

            ListOfPumps = new ObservableCollection<PumpLocatorItems>();
            ARVM.FromPlace = "";
            ARVM.ToPlace = "";
            ARVM.Multipage.IsRefreshed = true;

            // With CardTypes "A,B,C" the split gives 3 and SelectedCards becomes "Selected Fuel
            // Cards (3)". When the user has a fuel card but CardTypes is empty, SelectedCards and
            // PumpCards keep their previous values.
            if (CurrentUser != null && CurrentUser.HaveFuelCard)
            {
                if (!string.IsNullOrEmpty(CurrentUser.CardTypes))
                {
                    var cardCount = CurrentUser.CardTypes?.Split(',')?.Count();
                    ARVM.SelectedCards = "Selected Fuel Cards (" + cardCount.ToString() + ")";
                    ARVM.PumpCards = CurrentUser.CardTypes;
                }
            }
            else
            {
                ARVM.SelectedCards = "Selected Fuel Cards (0)";
            }
        }

        /// <summary>
        /// Clears the currently bound pin collection at once; DrawRoutes then builds a fresh
        /// collection and assigns it to Pins.
        /// </summary>
        public void RefresPumpList(List<FilterItem> selectedFilterItems)
        {
            Pins.Clear();
            DrawRoutes(selectedFilterItems);
        }

        private AddRouteViewModel _ARVM;
        /// <summary>
        /// Created lazily on first access and handed this view model, so Refresh and DrawRoutes
        /// share one instance.
        /// </summary>
        public AddRouteViewModel ARVM { get { if (_ARVM == null) { _ARVM = new AddRouteViewModel(this); } return _ARVM; } }

        private MapSpan _mapRegion;
        private Position _mapCenter;

        public IRendererFunctions MapFunctions { get; set; }

        public MapSpan MapRegion
        {
            get { return _mapRegion; }
            set
            {
                if (_mapRegion != value)
                {
                    _mapRegion = value;
                    OnPropertyChanged();
                }
            }
        }

        private ObservableCollection<TKCustomMapPin> _pins;
        public ObservableCollection<TKCustomMapPin> Pins
        {
            get { return _pins; }
            set
            {
                if (_pins != value)
                {
                    _pins = value;
                    OnPropertyChanged();
                }
            }
        }
        private ObservableCollection<TKRoute> _routes;

        public ObservableCollection<TKRoute> Routes
        {
            get { return _routes; }
            set
            {
                if (_routes != value)
                {
                    _routes = value;
                    OnPropertyChanged();
                }
            }
        }
        public Position MapCenter
        {

            get { return _mapCenter; }
            set
            {
                if (_mapCenter != value)
                {
                    _mapCenter = value;
                    OnPropertyChanged();
                }
            }
        }


        private RoutePin _selectedPin;
        public RoutePin SelectedPin
        {
            get { return _selectedPin; }
            set
            {
                if (_selectedPin != value)
                {
                    _selectedPin = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Pins are collected in a local collection and assigned at the end, so the map sees one
        /// Pins change instead of one change per added pin.
        /// </summary>
        private void DrawRoutes(List<FilterItem> selectedFilterItems)
        {
            var pins = new ObservableCollection<TKCustomMapPin>();
            // In journey planner mode a driving route runs from frompos to topos. It gets a green
            // draggable source pin and a red draggable destination pin, both referencing the
            // route. Otherwise only a draggable start pin with the blue dot image is placed at
            // frompos.
            if (ARVM.JourneyPlannerModeSwitch)
            {
                TKRoute route = new TKRoute
                {
                    Color = Color.FromRgb(0, 179, 253),
                    TravelMode = TKRouteTravelMode.Driving,
                    Source = new Position(ARVM.frompos.Latitude, ARVM.frompos.Longitude),
                    Destination = new Position(ARVM.topos.Latitude, ARVM.topos.Longitude),
                    LineWidth = 5.0f,
                };

                pins.Add(new RoutePin
                {
                    Route = route,
                    Title = this.ARVM.FromPlace,
                    IsSource = true,
                    IsDraggable = true,
                    Position = new Position(this.ARVM.frompos.Latitude, this.ARVM.frompos.Longitude),
                    ShowCallout = true,
                    DefaultPinColor = Color.Green,
                });

                pins.Add(new RoutePin
                {
                    Route = route,
                    Title = this.ARVM.ToPlace,
                    IsSource = false,
                    IsDraggable = true,
                    Position = new Position(this.ARVM.topos.Latitude, this.ARVM.topos.Longitude),
                    ShowCallout = true,
                    DefaultPinColor = Color.Red
                });

                // The route replaces the one drawn before, so a refresh leaves one route.
                Routes.Clear();
                Routes.Add(route);
            }
            else
            {
                pins.Add(new RoutePin
                {

                    IsSource = true,
                    IsDraggable = true,
                    Position = new Position(this.ARVM.frompos.Latitude, this.ARVM.frompos.Longitude),
                    Title = this.ARVM.FromPlace,
                    ShowCallout = true,
                    DefaultPinColor = Color.Red,
                    Image = "bluedot.png"
                });
            }

            // Each filter Name is looked up by reflection as a property on the pump and cast to
            // bool. A pump is kept when any selected filter's property is true, for example
            // filters "A" and "B" keep a pump where only B is true. A Name that is not a bool
            // property of the pump type makes the cast or lookup throw.
            var pumpsToShow = ListOfPumps.Where(p => selectedFilterItems.Any(s => (bool)p.GetType().GetProperty(s.Name).GetValue(p))).ToList();
            // Any over an empty filter list is false and would hide every pump, so no selected
            // filters means showing all pumps.
            if (selectedFilterItems.Count == 0) pumpsToShow = ListOfPumps.ToList();

            foreach (var item in pumpsToShow)
            {
                // The brand is lowercased, stripped of spaces and hyphens become underscores. "Big
                // Fuel-Co" gives "bigfuel_co", which is checked as "bigfuel_co_pin" and used as
                // "bigfuel_co_pin.png" when present, otherwise the generic pin.
                var brandimageText = item.brand.ToLower().Replace(" ", "");
                brandimageText = brandimageText.Replace("-", "_");
                var isImageExist = DependencyService.Get<IFileHelper>().IsFileExist(brandimageText + "_pin");
                var imageName = "generic_pin.png";

                if (isImageExist)
                {
                    imageName = brandimageText + "_pin.png";
                }
                
                // Latitude and longitude are parsed with the invariant culture so a value like
                // "51.5" reads the same whatever the device locale; the pump item is attached so a
                // callout can reach it.
                pins.Add(new RoutePin
                {
                    IsSource = false,
                    IsDraggable = false,
                    IsCalloutClickable = true,
                    Title = item.sitename,
                    Subtitle = item.fulladdress,
                    Position = new Position(Convert.ToDouble(item.latitude, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(item.longitude, System.Globalization.CultureInfo.InvariantCulture)),
                    ShowCallout = true,
                    Image = imageName,
                    PumpLocatorItem = item
                });
            }

            Pins = pins;
        }

        /// <summary>
        /// Each read of this property builds a new Command that opens an external service page in
        /// the device browser.
        /// </summary>
        public Command FindMoreCommand
        {
            get
            {
                return new Command(() =>
                {
                    Device.OpenUri(new Uri("https://www.cardprovider.example/my-service-expert/"));
                }
                );
            }
        }

        /// <summary>
        /// Like FindMoreCommand, a new Command per read, opening the account sign-in site.
        /// </summary>
        public Command SignInCommand
        {
            get
            {
                return new Command(() =>
                {
                    Device.OpenUri(new Uri("http://www.accountportal.example"));
                }
                );
            }
        }

        /// <summary>
        /// Recentres on SelectedPin rather than the pin passed in, keeping the current region's
        /// radius in metres and animating the move.
        /// </summary>
        public Command PinSelectedCommand
        {
            get
            {
                return new Command<TKCustomMapPin>(pin =>
                {
                    MapFunctions.MoveToMapRegion(MapSpan.FromCenterAndRadius(SelectedPin.Position, Distance.FromMeters(MapRegion.Radius.Meters)), true);
                });
            }
        }

        public Command<TKCustomMapPin> DragEndCommand
        {
            get
            {
                return new Command<TKCustomMapPin>(pin =>
                {
                }
                );
            }
        }

        public Command<TKRoute> TKRouteClickedCommand
        {
            get
            {
                return new Command<TKRoute>(async r =>
                    {
                    }
                );
            }
        }

        public Command<TKRoute> RouteCalculationFinishedCommand
        {
            get
            {
                // When the map finishes calculating a route, the region is set to the route's
                // bounds so the whole route is in view.
                return new Command<TKRoute>(
                    r =>
                    {
                        this.MapRegion = r.Bounds;
                    });
            }
        }

        public Command CalloutClickedCommand
        {
            get
            {
                // Shows an action sheet with Cancel and Details and no further buttons before
                // inspecting the pin. The pump item is reachable only when the pin is a RoutePin.
                return new Command<TKCustomMapPin>(async pin =>
                    {
                        var answer = await Application.Current.MainPage.DisplayActionSheet("Callout clicked", "Cancel", "Details", Array.Empty<string>());

                        if (pin is RoutePin)
                        {
                            var item = (pin as RoutePin).PumpLocatorItem;
                        }
                    }

                );
            }
        }
    }
}
