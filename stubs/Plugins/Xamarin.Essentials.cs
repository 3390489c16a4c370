// Stand-in for the one Xamarin.Essentials call the app makes (Geolocation.GetLocationAsync); the
// location comes from the device GPS stand-in (PelvoRio.Geolocator.CrossGeolocator.Current.Fix).
using System;
using System.Threading.Tasks;
using PelvoRio.Geolocator;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Lowest,
        Low,
        Medium,
        High,
        Best
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; }

        public TimeSpan Timeout { get; }
    }

    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message)
        {
        }
    }

    public static class Geolocation
    {
        /// <summary>
        /// The device's current fix; with location off the task fails with FeatureNotEnabledException.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var fix = CrossGeolocator.Current.Fix;
            if (fix == null)
            {
                return Task.FromException<Location>(new FeatureNotEnabledException("Location services are not enabled on device."));
            }
            return Task.FromResult(new Location { Latitude = fix.Latitude, Longitude = fix.Longitude, Timestamp = DateTimeOffset.Now });
        }
    }
}
