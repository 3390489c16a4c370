/*
 * Stores a latitude and longitude pair as two double properties.
 */
namespace PelvoRio
{
    public class Southwest
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
