using TK.CustomMap;

namespace PelvoRio.Controls
{
    /// <summary>
    /// The app's map control; everything it does comes from TKCustomMap.
    /// </summary>
    public class CustomeMap : TKCustomMap
    {
    }
}
