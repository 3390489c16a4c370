// Stand-in for the directions service behind IFetchLocation: a straight-line route between the two
// positions in the Google-directions shape, with addresses from the stand-in geocoder's gazetteer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelvoRio;

namespace StandInPhone
{
    class FetchLocation : IFetchLocation
    {
        /// <summary>
        /// Every duration comes from this fixed 40 mph, and every route is split into StepCount
        /// equal straight steps over 21 evenly spaced points. Google's Directions API instead
        /// returns paths that follow roads, with steps, distances and times that vary with those
        /// roads. With StepCount 3, the steps span points 0 to 6, 6 to 13 and 13 to 20.
        /// </summary>
        const double MetresPerSecond = 40 * 1609.344 / 3600;
        const int StepCount = 3;

        public GeoCoderResponse GetGeocoderResponse(double fromLat, double fromLng, double toLat, double toLng)
        {
            var metres = GreatCircleMetres(fromLat, fromLng, toLat, toLng);
            var points = Enumerable.Range(0, 21).Select(i => (fromLat + (toLat - fromLat) * i / 20, fromLng + (toLng - fromLng) * i / 20)).ToList();
            var steps = new List<Step>();
            for (int i = 0; i < StepCount; i++)
            {
                var start = points[i * 20 / StepCount];
                var end = points[(i + 1) * 20 / StepCount];
                steps.Add(new Step
                {
                    maneuver = i == 0 ? "" : "straight",
                    html_instructions = i == 0 ? "Head <b>" + Heading(fromLat, fromLng, toLat, toLng) + "</b>" : "Continue <b>straight</b>",
                    distance = new StepDistance { value = (int)(metres / StepCount), text = Miles(metres / StepCount) },
                    duration = new StepDuration { value = (int)(metres / StepCount / MetresPerSecond), text = Minutes(metres / StepCount) },
                    start_location = new StepStartLocation { lat = start.Item1, lng = start.Item2 },
                    end_location = new StepEndLocation { lat = end.Item1, lng = end.Item2 }
                });
            }
            var leg = new Leg
            {
                start_address = Town(fromLat, fromLng),
                end_address = Town(toLat, toLng),
                start_location = new StartLocation { lat = fromLat, lng = fromLng },
                end_location = new EndLocation { lat = toLat, lng = toLng },
                distance = new LegDistance { value = (int)metres, text = Miles(metres) },
                duration = new Duration { value = (int)(metres / MetresPerSecond), text = Minutes(metres) },
                steps = steps
            };
            return new GeoCoderResponse
            {
                routes = new List<Route> { new Route { legs = new List<Leg> { leg }, overview_polyline = new OverviewPolyline { points = Encode(points) } } }
            };
        }

        static string Town(double lat, double lng)
        {
            var names = new Xamarin.Forms.Maps.Geocoder().GetAddressesForPositionAsync(new Xamarin.Forms.Maps.Position(lat, lng)).Result;
            return (names.FirstOrDefault() ?? "") + ", UK";
        }

        static string Miles(double metres) => (metres / 1609.344).ToString("0.0") + " mi";

        static string Minutes(double metres) => Math.Max(1, (int)Math.Round(metres / MetresPerSecond / 60)) + " mins";

        static string Heading(double fromLat, double fromLng, double toLat, double toLng)
        {
            var degrees = (Math.Atan2(toLng - fromLng, toLat - fromLat) * 180 / Math.PI + 360) % 360;
            return new[] { "north", "northeast", "east", "southeast", "south", "southwest", "west", "northwest" }[(int)Math.Round(degrees / 45) % 8];
        }

        static double GreatCircleMetres(double lat1, double lng1, double lat2, double lng2)
        {
            double radians(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(radians(lat2 - lat1) / 2), 2) + Math.Cos(radians(lat1)) * Math.Cos(radians(lat2)) * Math.Pow(Math.Sin(radians(lng2 - lng1) / 2), 2);
            return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>The encoded polyline format: scaled deltas in 5-bit chunks.</summary>
        static string Encode(List<(double, double)> points)
        {
            var text = new StringBuilder();
            long lastLat = 0, lastLng = 0;
            foreach (var (lat, lng) in points)
            {
                long scaledLat = (long)Math.Round(lat * 1e5), scaledLng = (long)Math.Round(lng * 1e5);
                EncodeValue(scaledLat - lastLat, text);
                EncodeValue(scaledLng - lastLng, text);
                lastLat = scaledLat;
                lastLng = scaledLng;
            }
            return text.ToString();
        }

        static void EncodeValue(long value, StringBuilder text)
        {
            value = value < 0 ? ~(value << 1) : value << 1;
            while (value >= 0x20)
            {
                text.Append((char)((0x20 | (value & 0x1f)) + 63));
                value >>= 5;
            }
            text.Append((char)(value + 63));
        }
    }
}
