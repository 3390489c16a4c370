using System.Collections.Generic;

namespace PelvoRio
{
    /// <summary>
    /// Driving directions between two places; the first route is the one shown.
    /// </summary>
    public class GeoCoderResponse
    {
        public List<Route> routes { get; set; }
    }
}
