/*
 * Holds a points string, the same shape as OverviewPolyline but separate.
 */
namespace PelvoRio
{
    public class Polyline
    {
        public string points { get; set; }
    }
}
