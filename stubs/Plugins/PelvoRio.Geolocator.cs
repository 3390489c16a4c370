// Stand-in for the device's geolocator plugin (PelvoRio.Geolocator): the GPS state is a settable fix;
// no fix means location is off.
using System;
using System.Threading;
using System.Threading.Tasks;
using PelvoRio.Geolocator.Abstractions;

namespace PelvoRio.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }

        bool IsGeolocationEnabled { get; }

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace PelvoRio.Geolocator
{
    public class GeolocatorImplementation : IGeolocator
    {
        /// <summary>
        /// Where the device is; null while location is off.
        /// </summary>
        public Position Fix { get; set; }

        public double DesiredAccuracy { get; set; } = 100;

        public bool IsGeolocationEnabled => Fix != null;

        /// <summary>
        /// A new position at the fix, stamped now; with location off the task fails.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            var fix = Fix;
            if (fix == null)
            {
                return Task.FromException<Position>(new InvalidOperationException("Location is not enabled."));
            }
            return Task.FromResult(new Position { Latitude = fix.Latitude, Longitude = fix.Longitude, Timestamp = DateTimeOffset.Now });
        }
    }

    public static class CrossGeolocator
    {
        public static GeolocatorImplementation Current { get; } = new GeolocatorImplementation();
    }
}
