using System.Collections.Generic;

namespace PelvoRio
{
    /// <summary>
    /// Reply of a station search: the stations found are in response.docs.
    /// </summary>
    public class RootObject
    {
        public Response response { get; set; }
    }

    public class Response
    {
        public List<PumpLocatorItems> docs { get; set; }
    }
}
