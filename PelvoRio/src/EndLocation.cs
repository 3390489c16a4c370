/*
 * Stores one point as a latitude and longitude, both doubles.
 */
namespace PelvoRio
{
    public class EndLocation
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
