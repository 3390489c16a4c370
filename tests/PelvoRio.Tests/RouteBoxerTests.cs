/*
 * Tests the route boxer. One test checks polyline decoding against expected coordinates rounded to
 * five places. The other boxes an L-shaped path with range 0.5, then checks that points near
 * either leg are found and that points 2.5 km away are not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Boxer = PelvoRio.RouteBoxer.RouteBoxer;

namespace PelvoRio.Tests
{
    public class RouteBoxerTests
    {
        [Fact]
        public void DecodePathReadsAnEncodedPolyline()
        {
            var path = Boxer.DecodePath("_p~iF~ps|U_ulLnnqC_mqNvxq`@");

            Assert.Equal(new[] { (38.5, -120.2), (40.7, -120.95), (43.252, -126.453) }, path.Select(p => (Math.Round(p.Lat, 5), Math.Round(p.Lng, 5))));
        }

        [Fact]
        public void BoxesCoverEveryPlaceWithinRangeOfThePathAndNoneFarOff()
        {
            // An L-shaped path: 6 km east, then 4 km north.
            var path = new List<Boxer.LatLng> { new Boxer.LatLng(52.0, -1.0), new Boxer.LatLng(52.0, -0.912), new Boxer.LatLng(52.036, -0.912) };
            // Longitude degrees shrink by cos 52° (about 0.616), so 0.088° east is about 6.02 km,
            // while 0.036° north is about 4.0 km.
            double kmLat = 111.19, kmLng = 111.19 * Math.Cos(52.0 * Math.PI / 180);

            var boxes = new Boxer().Boxes(path, 0.5);

            // The journey search looks 1.5 miles around two corners of each box, so a place counts
            // as found when a box holds it and one of those corners is that near.
            double km(double lat, double lng, Boxer.LatLng corner) => Math.Sqrt(Math.Pow((lat - corner.Lat) * kmLat, 2) + Math.Pow((lng - corner.Lng) * kmLng, 2));
            bool found(double lat, double lng) => boxes.Any(b => b.SouthWest.Lat <= lat && lat <= b.NorthEast.Lat && b.SouthWest.Lng <= lng && lng <= b.NorthEast.Lng
                && Math.Min(km(lat, lng, b.SouthWest), km(lat, lng, b.NorthEast)) <= 1.5 * 1.609);
            for (double t = 0; t <= 1; t += 0.05)
            {
                // The offsets sit just inside the 0.5 range, on both sides of each leg.
                foreach (var off in new[] { -0.49, 0, 0.49 })
                {
                    Assert.True(found(52.0 + off / kmLat, -1.0 + t * 0.088), "east leg " + t + " " + off);
                    Assert.True(found(52.0 + t * 0.036, -0.912 + off / kmLng), "north leg " + t + " " + off);
                }
            }
            // This checks that coverage extends 0.49 km west, past the path's start.
            Assert.True(found(52.0, -1.0 - 0.49 / kmLng));
            Assert.False(found(52.0 + 2.5 / kmLat, -0.96));
            Assert.False(found(52.018, -0.912 - 2.5 / kmLng));
        }
    }
}
