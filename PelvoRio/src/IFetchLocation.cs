namespace PelvoRio
{
    /// <summary>
    /// Fetches the driving directions between two positions, in the Google directions shape.
    /// </summary>
    public interface IFetchLocation
    {
        GeoCoderResponse GetGeocoderResponse(double fromLat, double fromLng, double toLat, double toLng);
    }
}
