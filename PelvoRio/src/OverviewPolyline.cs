/*
 * Wraps a single points string, kept as given without any parsing.
 */
namespace PelvoRio
{
    public class OverviewPolyline
    {
        public string points { get; set; }
    }
}
