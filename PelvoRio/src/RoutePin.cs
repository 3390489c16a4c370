/*
 * A TK.CustomMap pin that also carries its route, marker image and colour, its pump locator item,
 * and whether it marks a source.
 */
using HtmlAgilityPack;
using Newtonsoft.Json;
using TK.CustomMap;
using TK.CustomMap.Overlays;
using Xamarin.Forms;

namespace PelvoRio
{
    public class RoutePin : TKCustomMapPin
    {
        public bool IsSource { get; set; }
        public TKRoute Route { get; set; }
        public ImageSource PinImage { get; set; }
        public Color PinColor { get; set; }
        public PumpLocatorItems PumpLocatorItem { get; set; }
    }
}
