using System.Collections.Generic;

namespace PelvoRio
{
    /// <summary>
    /// One way through: the whole line as an encoded polyline, and its legs between stops.
    /// </summary>
    public class Route
    {
        public OverviewPolyline overview_polyline { get; set; }
        public List<Leg> legs { get; set; }
    }
}
