/*
 * Stores a latitude and longitude pair, separate from StartLocation's type.
 */
namespace PelvoRio
{
    public class StepStartLocation
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
