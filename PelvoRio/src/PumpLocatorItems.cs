using System.Collections.Generic;

namespace PelvoRio
{
    /// <summary>
    /// One fuel station from a search or a look-up by id. The lower-case names are the JSON keys;
    /// the bool facilities are properties because the map filters read them by name.
    /// </summary>
    public class PumpLocatorItems
    {
        public string id { get; set; }
        public string brand { get; set; }
        public string sitename { get; set; }
        public string fulladdress { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public List<string> cardtypeids { get; set; }
        public string cardtypename { get; set; }
        public bool hgv { get; set; }
        public bool open24hours { get; set; }
        public bool shop { get; set; }
        public bool carwash { get; set; }
        public bool lpg { get; set; }
        public bool corelocation { get; set; }
        public bool shellhgv { get; set; }

        /// <summary>
        /// Set by the app: miles from the searched place, shown when Showdistance is true.
        /// </summary>
        public double distainMiles { get; set; }
        public bool Showdistance { get; set; }
    }
}
