/*
 * Holds one point as latitude and longitude values of type double.
 */
namespace PelvoRio
{
    public class StepEndLocation
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
