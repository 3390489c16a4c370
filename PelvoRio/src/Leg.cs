using System.Collections.Generic;

namespace PelvoRio
{
    /// <summary>
    /// The part of a route between two stops, with its addresses, totals and turn-by-turn steps.
    /// </summary>
    public class Leg
    {
        public string start_address { get; set; }
        public string end_address { get; set; }
        public StartLocation start_location { get; set; }
        public EndLocation end_location { get; set; }
        public LegDistance distance { get; set; }
        public Duration duration { get; set; }
        public List<Step> steps { get; set; }
    }
}
