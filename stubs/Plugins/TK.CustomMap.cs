// Stand-in for TK.CustomMap: the map control as bindable state (pins, routes, region, commands), its
// value types, and a route "calculation" as the renderer would report it (bounds from the two ends).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TK.CustomMap.Interfaces;
using TK.CustomMap.Models;
using TK.CustomMap.Overlays;
using Xamarin.Forms;

namespace TK.CustomMap
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public static bool operator ==(Position left, Position right)
        {
            return left.Latitude == right.Latitude && left.Longitude == right.Longitude;
        }

        public static bool operator !=(Position left, Position right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is Position other && this == other;
        }

        public override int GetHashCode()
        {
            return Latitude.GetHashCode() ^ Longitude.GetHashCode();
        }
    }

    public static class PositionExtensions
    {
        internal const double EarthRadiusMeters = 6371000;

        /// <summary>
        /// Great-circle distance, in miles or else in kilometres.
        /// </summary>
        public static double DistanceTo(this Position self, Position other, bool inMiles)
        {
            var meters = MetersBetween(self, other);
            return inMiles ? Distance.FromMeters(meters).Miles : meters / 1000;
        }

        internal static double MetersBetween(Position a, Position b)
        {
            double rad = Math.PI / 180;
            var dLat = (b.Latitude - a.Latitude) * rad;
            var dLon = (b.Longitude - a.Longitude) * rad;
            var h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(a.Latitude * rad) * Math.Cos(b.Latitude * rad) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * EarthRadiusMeters * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }
    }

    public struct Distance
    {
        const double MetersPerMile = 1609.344;

        Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Miles => Meters / MetersPerMile;

        public static Distance FromMeters(double meters)
        {
            return new Distance(meters);
        }

        public static Distance FromMiles(double miles)
        {
            return new Distance(miles * MetersPerMile);
        }
    }

    public class MapSpan
    {
        MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }

        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            return new MapSpan(center, radius);
        }

        /// <summary>
        /// The smallest circle around the middle of the points' latitude/longitude box that holds
        /// them all.
        /// </summary>
        internal static MapSpan Covering(IEnumerable<Position> points)
        {
            var list = points.ToList();
            var center = new Position((list.Min(p => p.Latitude) + list.Max(p => p.Latitude)) / 2, (list.Min(p => p.Longitude) + list.Max(p => p.Longitude)) / 2);
            return new MapSpan(center, Distance.FromMeters(list.Max(p => PositionExtensions.MetersBetween(center, p))));
        }

        /// <summary>
        /// The northern, southern, eastern and western edge points of the span.
        /// </summary>
        internal IEnumerable<Position> Edges()
        {
            var latDegrees = Radius.Meters / PositionExtensions.EarthRadiusMeters * 180 / Math.PI;
            var lonDegrees = latDegrees / Math.Max(0.01, Math.Cos(Center.Latitude * Math.PI / 180));
            yield return new Position(Center.Latitude + latDegrees, Center.Longitude);
            yield return new Position(Center.Latitude - latDegrees, Center.Longitude);
            yield return new Position(Center.Latitude, Center.Longitude + lonDegrees);
            yield return new Position(Center.Latitude, Center.Longitude - lonDegrees);
        }
    }

    public class TKGenericEventArgs<T> : EventArgs
    {
        public TKGenericEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    public class TKCustomMapPin
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }

        public Position Position { get; set; }

        public bool IsDraggable { get; set; }

        public bool ShowCallout { get; set; }

        public bool IsCalloutClickable { get; set; }

        public Color DefaultPinColor { get; set; }

        public ImageSource Image { get; set; }
    }

    /// <summary>
    /// The map. Nothing is drawn: it keeps its state as bindable properties, hands itself to the
    /// view model as its renderer functions, and calculates routes as a renderer would report them.
    /// </summary>
    public class TKCustomMap : View, IRendererFunctions
    {
        public static readonly BindableProperty PinsProperty = BindableProperty.Create(nameof(Pins), typeof(IEnumerable<TKCustomMapPin>), typeof(TKCustomMap));
        public static readonly BindableProperty RoutesProperty = BindableProperty.Create(nameof(Routes), typeof(IEnumerable<TKRoute>), typeof(TKCustomMap), propertyChanged: OnRoutesChanged);
        public static readonly BindableProperty MapRegionProperty = BindableProperty.Create(nameof(MapRegion), typeof(MapSpan), typeof(TKCustomMap), defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty MapFunctionsProperty = BindableProperty.Create(nameof(MapFunctions), typeof(IRendererFunctions), typeof(TKCustomMap), defaultBindingMode: BindingMode.OneWayToSource);
        public static readonly BindableProperty RouteCalculationFinishedCommandProperty = BindableProperty.Create(nameof(RouteCalculationFinishedCommand), typeof(ICommand), typeof(TKCustomMap));
        public static readonly BindableProperty PinSelectedCommandProperty = BindableProperty.Create(nameof(PinSelectedCommand), typeof(ICommand), typeof(TKCustomMap));
        public static readonly BindableProperty SelectedPinProperty = BindableProperty.Create(nameof(SelectedPin), typeof(TKCustomMapPin), typeof(TKCustomMap), defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty IsRegionChangeAnimatedProperty = BindableProperty.Create(nameof(IsRegionChangeAnimated), typeof(bool), typeof(TKCustomMap), false);
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(TKCustomMap), false);

        public event EventHandler<TKGenericEventArgs<TKCustomMapPin>> CalloutClicked;

#pragma warning disable CS0067
        /// <summary>
        /// Never raised: a straight-line route cannot fail.
        /// </summary>
        public event EventHandler<TKGenericEventArgs<TKRouteCalculationError>> RouteCalculationFailed;
#pragma warning restore CS0067

        public TKCustomMap()
        {
            // The map hands itself over as MapFunctions when it is built, a step that the platform
            // renderer takes in TK.CustomMap.
            MapFunctions = this;
        }

        public IEnumerable<TKCustomMapPin> Pins
        {
            get { return (IEnumerable<TKCustomMapPin>)GetValue(PinsProperty); }
            set { SetValue(PinsProperty, value); }
        }

        public IEnumerable<TKRoute> Routes
        {
            get { return (IEnumerable<TKRoute>)GetValue(RoutesProperty); }
            set { SetValue(RoutesProperty, value); }
        }

        public MapSpan MapRegion
        {
            get { return (MapSpan)GetValue(MapRegionProperty); }
            set { SetValue(MapRegionProperty, value); }
        }

        public IRendererFunctions MapFunctions
        {
            get { return (IRendererFunctions)GetValue(MapFunctionsProperty); }
            set { SetValue(MapFunctionsProperty, value); }
        }

        public ICommand RouteCalculationFinishedCommand
        {
            get { return (ICommand)GetValue(RouteCalculationFinishedCommandProperty); }
            set { SetValue(RouteCalculationFinishedCommandProperty, value); }
        }

        public ICommand PinSelectedCommand
        {
            get { return (ICommand)GetValue(PinSelectedCommandProperty); }
            set { SetValue(PinSelectedCommandProperty, value); }
        }

        public TKCustomMapPin SelectedPin
        {
            get { return (TKCustomMapPin)GetValue(SelectedPinProperty); }
            set { SetValue(SelectedPinProperty, value); }
        }

        public bool IsRegionChangeAnimated
        {
            get { return (bool)GetValue(IsRegionChangeAnimatedProperty); }
            set { SetValue(IsRegionChangeAnimatedProperty, value); }
        }

        public bool IsShowingUser
        {
            get { return (bool)GetValue(IsShowingUserProperty); }
            set { SetValue(IsShowingUserProperty, value); }
        }

        /// <summary>
        /// The region changes at once and animate is ignored.
        /// </summary>
        public void MoveToMapRegion(MapSpan region, bool animate)
        {
            MapRegion = region;
        }

        /// <summary>
        /// Moves to one region covering all the given ones; the padding (in pixels) is ignored.
        /// </summary>
        public void FitToMapRegions(IEnumerable<MapSpan> regions, bool animate = false, int padding = 0)
        {
            // The library fits a rectangle around the regions; here each region becomes its four
            // edge points and the result is the circle Covering builds around their box. Animate
            // is ignored as well, and with no non-null region the region stays as it was.
            var edges = regions.Where(region => region != null).SelectMany(region => region.Edges()).ToList();
            if (edges.Count > 0)
            {
                MapRegion = MapSpan.Covering(edges);
            }
        }

        /// <summary>
        /// What a tap on a pin does: it becomes the selected pin and the pin-selected command runs.
        /// </summary>
        public void SelectPin(TKCustomMapPin pin)
        {
            SelectedPin = pin;
            if (PinSelectedCommand != null && PinSelectedCommand.CanExecute(pin))
            {
                PinSelectedCommand.Execute(pin);
            }
        }

        /// <summary>
        /// What a tap on a pin's callout does: the pin is selected first (unless it already is),
        /// then CalloutClicked is raised.
        /// </summary>
        public void RaiseCalloutClicked(TKCustomMapPin pin)
        {
            if (SelectedPin != pin)
            {
                SelectPin(pin);
            }
            CalloutClicked?.Invoke(this, new TKGenericEventArgs<TKCustomMapPin>(pin));
        }

        static void OnRoutesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var map = (TKCustomMap)bindable;
            if (oldValue is INotifyCollectionChanged oldRoutes)
            {
                oldRoutes.CollectionChanged -= map.OnRoutesCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newRoutes)
            {
                newRoutes.CollectionChanged += map.OnRoutesCollectionChanged;
            }
            // Routes are calculated at once, within the same call that set Routes or changed the
            // collection, so RouteCalculationFinishedCommand runs before that call returns, where
            // a renderer reports them later.
            map.CalculateRoutes();
        }

        void OnRoutesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CalculateRoutes();
        }

        /// <summary>
        /// Each route not yet calculated gets the bounds of its two ends, is marked calculated, and
        /// is handed to RouteCalculationFinishedCommand.
        /// </summary>
        void CalculateRoutes()
        {
            var pending = Routes?.Where(route => route != null && !route.IsCalculated).ToList() ?? new List<TKRoute>();
            foreach (var route in pending)
            {
                // No directions service is asked and no road is followed: the bounds are the
                // circle around the middle of the source and destination box, so for ends 1 km
                // apart the radius is about 500 m.
                route.Bounds = MapSpan.Covering(new[] { route.Source, route.Destination });
                route.IsCalculated = true;
                if (RouteCalculationFinishedCommand != null && RouteCalculationFinishedCommand.CanExecute(route))
                {
                    RouteCalculationFinishedCommand.Execute(route);
                }
            }
        }
    }
}

namespace TK.CustomMap.Overlays
{
    /// <summary>
    /// Only Driving exists in this stub, while the library's travel mode enum offers more modes.
    /// </summary>
    public enum TKRouteTravelMode
    {
        Driving
    }

    public class TKRoute : INotifyPropertyChanged
    {
        MapSpan bounds;
        bool isCalculated;

        public event PropertyChangedEventHandler PropertyChanged;

        public TKRouteTravelMode TravelMode { get; set; }

        public Position Source { get; set; }

        public Position Destination { get; set; }

        public float LineWidth { get; set; }

        public Color Color { get; set; }

        public MapSpan Bounds
        {
            get { return bounds; }
            set { bounds = value; OnPropertyChanged(); }
        }

        public bool IsCalculated
        {
            get { return isCalculated; }
            set { isCalculated = value; OnPropertyChanged(); }
        }

        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class TKTileUrlOptions
    {
        public TKTileUrlOptions(string tilesUrl, int tileWidth, int tileHeight, int minimumZoomLevel, int maximumZoomLevel)
        {
            TilesUrl = tilesUrl;
            TileWidth = tileWidth;
            TileHeight = tileHeight;
            MinimumZoomLevel = minimumZoomLevel;
            MaximumZoomLevel = maximumZoomLevel;
        }

        public string TilesUrl { get; }

        public int TileWidth { get; }

        public int TileHeight { get; }

        public int MinimumZoomLevel { get; }

        public int MaximumZoomLevel { get; }
    }
}

namespace TK.CustomMap.Models
{
    public class TKRouteCalculationError
    {
        public TKRouteCalculationError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}

namespace TK.CustomMap.Interfaces
{
    public interface IRendererFunctions
    {
        void MoveToMapRegion(MapSpan region, bool animate);
    }
}

namespace TK.CustomMap.Api.Google
{
    public static class GmsDirection
    {
        /// <summary>
        /// The directions key given at start; routes here are straight lines, so it is only kept.
        /// </summary>
        public static string ApiKey { get; private set; }

        public static void Init(string apiKey)
        {
            ApiKey = apiKey;
        }
    }
}
