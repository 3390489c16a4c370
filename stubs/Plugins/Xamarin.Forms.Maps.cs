// Stand-in for Xamarin.Forms.Maps' Position and Geocoder; places are looked up in the gazetteer of UK
// towns (stubs/gazetteer.csv, embedded).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            // Unlike Xamarin.Forms.Maps, which clamps latitude to ±90 and longitude to ±180, this
            // stub stores both values as given.
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class Geocoder
    {
        static readonly Lazy<List<KeyValuePair<string, Position>>> Towns = new Lazy<List<KeyValuePair<string, Position>>>(ReadGazetteer);

        /// <summary>
        /// The town of that name (any case; a ", UK" ending is ignored), or none.
        /// </summary>
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            var name = Regex.Replace(address ?? "", @"\s*,\s*uk\s*$", "", RegexOptions.IgnoreCase).Trim();
            var found = Towns.Value.Where(town => string.Equals(town.Key, name, StringComparison.OrdinalIgnoreCase)).Select(town => town.Value);
            return Task.FromResult<IEnumerable<Position>>(found.ToList());
        }

        /// <summary>
        /// The name of the nearest town.
        /// </summary>
        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            var scale = Math.Cos(position.Latitude * Math.PI / 180);
            // Unlike platform reverse geocoding, this gives exactly one string: the name of the
            // gazetteer town at the least flat distance, with the longitude gap scaled by the
            // cosine of the latitude.
            var nearest = Towns.Value.OrderBy(town => Math.Pow(town.Value.Latitude - position.Latitude, 2) + Math.Pow((town.Value.Longitude - position.Longitude) * scale, 2)).First();
            return Task.FromResult<IEnumerable<string>>(new[] { nearest.Key });
        }

        static List<KeyValuePair<string, Position>> ReadGazetteer()
        {
            using (var reader = new StreamReader(typeof(Geocoder).Assembly.GetManifestResourceStream("gazetteer.csv")))
            {
                return reader.ReadToEnd().Split('\n')
                    .Select(line => line.Trim())
                    .Where(line => line.Length > 0 && !line.StartsWith("#"))
                    .Select(line => line.Split(','))
                    .Select(cells => new KeyValuePair<string, Position>(cells[0].Trim(), new Position(double.Parse(cells[1], CultureInfo.InvariantCulture), double.Parse(cells[2], CultureInfo.InvariantCulture))))
                    .ToList();
            }
        }
    }
}
