/*
 * Shows a driving route from a start position to a selected station: it builds a route and two
 * pins for the map, asks a location service for turn steps and a route summary, and lists the card
 * types of the selected station. Either constructor parses the station's coordinates and calls
 * AddRoute, which queues the route and pin changes on the main thread and then calls LoadSteps.
 * LoadSteps blocks on the service, trying up to four times, and its finally block clears both
 * loading flags; the route's IsCalculated change also clears IsLoading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TK.CustomMap;
using TK.CustomMap.Overlays;
using Xamarin.Forms;

namespace PelvoRio
{
	public class NavigateToLocationVM : PumpLocatorViewModel
	{
		TKTileUrlOptions _tileUrlOptions = new TKTileUrlOptions("http://a.tile.openstreetmap.org/{2}/{0}/{1}.png", 256, 256, 0, 18);
		public TKTileUrlOptions TilesUrlOptions
		{
			get { return _tileUrlOptions; }
			set
			{
				// A change is raised only when a different options object is assigned.
				if (_tileUrlOptions != value)
				{
					_tileUrlOptions = value;
					OnPropertyChanged("TilesUrlOptions");
				}
			}
		}

		public Command<TKRoute> RouteCalculationFinishedCommand
		{
			get
			{
				return new Command<TKRoute>(((r) =>
				{
				}));
			}
		}
		private PumpLocatorItems _SelectedItem;
		public PumpLocatorItems SelectedItem
		{
			get
			{
				return _SelectedItem;
			}
			// A non-null item starts SetCardTypes without awaiting it, so card names arrive after
			// the setter returns; IsDisplayCard is raised too because it reads this item.
			set
			{
				_SelectedItem = value;
				if (value != null)
				SetCardTypes();
				OnPropertyChanged("SelectedItem");
				OnPropertyChanged("IsDisplayCard");
			}
		}

		private ObservableCollection<string> _CardsIcon;
		public ObservableCollection<string> CardsIcon
		{
			get
			{
				if (_CardsIcon == null)
				{
					_CardsIcon = new ObservableCollection<string>();
				}
				return _CardsIcon;
			}
			set
			{
				_CardsIcon = value;
				OnPropertyChanged("CardsIcon");
			}
		}
		private TKRoute _Route;
		public TKRoute Route
		{
			get { return _Route; }
			set { _Route = value; }
		}

		private IEnumerable<Step> _Steps;
		public IEnumerable<Step> Steps
		{
			get { return _Steps; }
			set
			{
				_Steps = value; OnPropertyChanged("Steps");
				// The list height is 40 per step; for example, 5 steps give 200.
				this.ListViewHeight = value.Count() * 40;
			}
		}

		private string _TravelTimeAndDistance;
		public string TravelTimeAndDistance
		{
			get { return _TravelTimeAndDistance; }
			set
			{ _TravelTimeAndDistance = value; OnPropertyChanged("TravelTimeAndDistance"); }
		}

		private string _StartAddress;
		public string StartAddress
		{
			get { return _StartAddress; }
			set
			{ _StartAddress = value; OnPropertyChanged("StartAddress"); }
		}

		private string _EndAddress;
		public string EndAddress
		{
			get { return _EndAddress; }
			set
			{ _EndAddress = value; OnPropertyChanged("EndAddress"); }
		}

		private bool _IsDirectionVisible;
		public bool IsDirectionVisible
		{
			get { return _IsDirectionVisible; }
			set
			{
				_IsDirectionVisible = value;
				OnPropertyChanged("IsDirectionVisible");
				if (value == true)
				{
					Task.Factory.StartNew(() =>
					{
					});
				}
			}
		}

		private double _ListViewHeight;
		public double ListViewHeight
		{
			get { return _ListViewHeight; }
			set
			{
				_ListViewHeight = value;
				OnPropertyChanged("ListViewHeight");
			}
		}
		public double MapHeight
		{
			get
			{
				// Half the screen height less 50; for example, 800 gives 350.
				return App.ScreenHeight / 2 - 50;
			}
		}

		/// <summary>
		/// Created from this instance on first read when none was passed in; only the first
		/// constructor passes one.
		/// </summary>
		private AddRouteViewModel _ARVM;
		public AddRouteViewModel ARVM
		{
			get
			{
				if (_ARVM == null)
				{
					_ARVM = new AddRouteViewModel(this);
				}
				return _ARVM;
			}
			set { _ARVM = value; }
		}

		/// <summary>
		/// Runs AddRoute on a background task, so the blocking step lookup stays off the caller's
		/// thread; FromPlace is not set here, so the start pin has no title.
		/// </summary>
		public NavigateToLocationVM(AddRouteViewModel arvm, PumpLocatorItems item)
		{
			IsLoading = true;
			ARVM = arvm;
			PumpLocatorItem = item;
			_FromPos = arvm.frompos;
			// Invariant culture parses the coordinates with a dot decimal separator on any device
			// locale; text that isn't a number throws here.
			_ToPos = new Xamarin.Forms.Maps.Position(Convert.ToDouble(item.latitude, CultureInfo.InvariantCulture), Convert.ToDouble(item.longitude, CultureInfo.InvariantCulture));
			Task.Factory.StartNew(() =>
			{
				this.AddRoute(this.FromPos, this.ToPos);
			});
		}
		string FromPlace;
		PumpLocatorItems PumpLocatorItem;
		/// <summary>
		/// Calls AddRoute directly, so the step lookup runs on the caller's thread before the
		/// constructor returns.
		/// </summary>
		public NavigateToLocationVM(Xamarin.Forms.Maps.Position frompos, string fromPlace, PumpLocatorItems item)
		{
			IsLoading = true;
			PumpLocatorItem = item;
			FromPlace = fromPlace;
			_ToPos = new Xamarin.Forms.Maps.Position(Convert.ToDouble(item.latitude, CultureInfo.InvariantCulture), Convert.ToDouble(item.longitude, CultureInfo.InvariantCulture));
				_FromPos = frompos;
				AddRoute(FromPos, ToPos);

		}
		public void ClearAll()
		{
			this.Routes.Clear();
			this.Pins.Clear();
		}

		/// <summary>
		/// Replaces the routes with the new one, adds a green start pin and a red end pin linked to
		/// it, then loads the steps.
		/// </summary>
		private void AddRoute(Xamarin.Forms.Maps.Position source, Xamarin.Forms.Maps.Position destination)
		{
			this.Route = new TKRoute
			{
				
				TravelMode = TKRouteTravelMode.Driving,
				Source = new TK.CustomMap.Position(source.Latitude, source.Longitude),
				Destination = new TK.CustomMap.Position(destination.Latitude, destination.Longitude),
				LineWidth = 5,
				Color = Color.FromRgb(0, 179, 253)
				
			};
			if (Routes == null)
			{
				Routes = new ObservableCollection<TKRoute>();
			}
			// The bound routes and pins change on the UI thread, since AddRoute may run on a worker
			// thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				Routes.Clear();
				Routes.Add(Route);
			});

			// IsLoading clears once the route reports IsCalculated, or earlier when LoadSteps
			// finishes.
			this.Route.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "IsCalculated")
				{
					IsLoading = false;
				}
			};
			Device.BeginInvokeOnMainThread(() =>
			{
				this.Pins.Add(new RoutePin
				{
					Route = this.Route,
					IsSource = true,
					IsDraggable = false,
					Title = FromPlace,
					Subtitle = this.StartAddress,
					Position = new TK.CustomMap.Position(source.Latitude, source.Longitude),
					ShowCallout = true,
					DefaultPinColor = Color.Green
				});

				this.Pins.Add(new RoutePin
				{
					Route = this.Route,
					IsSource = false,
					IsDraggable = false,
					Title = PumpLocatorItem.sitename,
					Subtitle = this.EndAddress,
					Position = new TK.CustomMap.Position(destination.Latitude, destination.Longitude),
					ShowCallout = true,
					DefaultPinColor = Color.Red
				});

			});
			LoadSteps(source, destination);
		}

		/// <summary>
		/// Makes up to four calls, with i from 0 to 3. A null response, or one whose first route
		/// has no legs, tries again, and the first one with a leg stops the loop. Exceptions end
		/// the attempts without being rethrown.
		/// </summary>
		void LoadSteps(Xamarin.Forms.Maps.Position source, Xamarin.Forms.Maps.Position destination)
		{
			GeoCoderResponse response = null;
			IsDirectionLoading = true;
			try
			{
				for (int i = 0; i <= 3; i++)
				{
					response = DependencyService.Get<IFetchLocation>().GetGeocoderResponse(source.Latitude, source.Longitude, destination.Latitude,
						destination.Longitude);
					if (response != null)
					{
						var steps = new List<Step>();
						// Each leg overwrites steps, so Steps ends up holding the steps of the
						// last leg of the last route.
						foreach (var route in response.routes)
						{
							foreach (var leg in route.legs)
								steps = leg.steps;
						}
						this.Steps = steps;

						if (response.routes.Count > 0 && response.routes[0].legs.Count > 0)
						{
							Device.BeginInvokeOnMainThread(() =>
							{
								var leg = response.routes[0].legs[0];
								this.StartAddress = leg.start_address;
								this.EndAddress = leg.end_address;
								var duration = leg.duration.text;
								LegDistance distance = leg.distance;
								var measurement = distance.value.ToString("0.0");
								// A km distance is shown in miles: a value of 5000 becomes 5000 *
								// 0.000621 = 3.105, shown as "3.1 mi". Any other unit keeps the
								// service's own text.
								if (distance.text.ToLower().Contains("km"))
								{
									measurement = (distance.value * 0.000621).ToString("0.0") +
									              (" mi");
								}
								else
								{
									measurement = distance.text;
								}


								// Reads as the distance, then " About ", then the duration text.
								this.TravelTimeAndDistance = measurement + " About " + duration;
							});
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
			}
			finally
			{
				IsDirectionLoading = false;
				IsLoading = false;
			}
		}

		private bool isDirectionLoading;

		public bool IsDirectionLoading
		{
			get { return isDirectionLoading; }
			set
			{
				isDirectionLoading = value;
				OnPropertyChanged("IsDirectionLoading");
			}
		}

		/// <summary>
		/// Lists the card names of SelectedItem in CardsIcon, with every entry but the last ending
		/// in a comma.
		/// </summary>
		async void SetCardTypes ()
		{
			var FuelCardList = await App.PelvoRioAPI.GetCards(Constants.UrlHelper(Constants.CARDTYPES));
			// The selection may be cleared while the card list loads.
			if (SelectedItem == null)
			{
				return;
			}
			// A station given without its card ids is fetched again by id; setting the fetched one
			// lists its cards through the setter.
			if (SelectedItem.cardtypeids == null || SelectedItem.cardtypeids.Count <= 0)
			{
				var items = await App.PelvoRioAPI.GetLocationByID(SelectedItem.id.ToString());
				if (items == null || items.Count == 0 || items[0] == null || items[0].cardtypeids == null || items[0].cardtypeids.Count <= 0)
				{
					return;
				}
				SelectedItem = items[0];
				return;
  			}
			
			// Text that isn't a number parses to 0 and is looked up as id 0. Id 19 is listed under
			// a fixed name without a lookup; other ids appear only when the fetched list has them.
			foreach (var item in SelectedItem.cardtypeids)
			{
				int cardid;
				int.TryParse(item,out cardid);
				if (cardid ==19)
				{
					CardsIcon.Add("My Service Expert"+",");
				}
				else if (FuelCardList != null)
				{
					var card = FuelCardList.FirstOrDefault(arg => arg.ID == cardid);
					if (card != null)
					{
						CardsIcon.Add(card.CardName + ",");
					}
				}
			
			}
			// For example, "A," and "B," become "A," and "B", because the last entry loses its
			// trailing comma.
			if (CardsIcon.Count > 0)
			{
				var newitem=CardsIcon.LastOrDefault().Trim(new char[]{ ','});
				CardsIcon.RemoveAt(CardsIcon.Count - 1); 
				CardsIcon.Add(newitem);
			}
			
		}
		public bool IsDisplayCard
		{
			get
			{
				// True with no selection, or when the station's card type name is anything but "My
				// Service Expert".
				return SelectedItem == null || !SelectedItem.cardtypename.Equals("My Service Expert"); 

			}
			
		}







		private Xamarin.Forms.Maps.Position _FromPos;
		/// <summary>
		/// Read-only; only the constructors set it.
		/// </summary>
		public Xamarin.Forms.Maps.Position FromPos
		{
			get { return _FromPos; }
		}

		private Xamarin.Forms.Maps.Position _ToPos;
		public Xamarin.Forms.Maps.Position ToPos
		{
			get { return _ToPos; }
		}



	}

}
