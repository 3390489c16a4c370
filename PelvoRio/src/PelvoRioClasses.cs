/*
 * Local storage, web API access and a banner model. SitesDataBase wraps a sqlite-net async
 * connection whose queries read DBItems rows from the [Sites] table. PelvoRioAPI fetches a URL
 * through GetHTTPResponse and deserializes the JSON body with Newtonsoft.Json into the requested
 * model. A failed request gives null rather than an exception, so every caller must check for
 * null. Banners is one of those JSON models.
 */
using System;
using System.Collections.Generic;
using HtmlAgilityPack;
using Newtonsoft.Json;
using SQLite;

namespace PelvoRio
{
    public class SitesDataBase
    {
        /// <summary>
        /// Opened once in the constructor and shared by all queries.
        /// </summary>
        readonly SQLiteAsyncConnection database;

        public SitesDataBase(string dbPath)
        {
            // The second argument tells sqlite-net to store DateTime values as ticks. Wait blocks
            // the constructor until the table exists, so queries issued right after construction
            // find it.
            database = new SQLiteAsyncConnection(dbPath, true);
            database.CreateTableAsync<DBItems>().Wait();
        }

        public System.Threading.Tasks.Task<List<DBItems>> GetItemsAsync()
        {
            return database.Table<DBItems>().ToListAsync();
        }

        /// <summary>
        /// Matches SiteName exactly through a ? parameter, so the name is bound rather than spliced
        /// into the SQL. The list is empty when nothing matches.
        /// </summary>
        public System.Threading.Tasks.Task<List<DBItems>> GetItemsByNameAsync(string siteName,bool hgv, bool twentyfourhrs,bool corelocation,double distance, double lat, double longt)
        {
            string q = "SELECT * FROM [Sites] WHERE [SiteName] = ?";
            return database.QueryAsync<DBItems>(q, siteName);
        }

        public System.Threading.Tasks.Task<DBItems> GetItemAsync(int id)
        {
            // The id is the row's rowid; null when no row has it.
            return database.FindWithQueryAsync<DBItems>("SELECT * FROM [Sites] WHERE rowid = ?", id);
        }
    }

    public class PelvoRioAPI
    {
        /// <summary>
        /// Replaced on every request by GetHTTPResponse, so it holds only the client from the
        /// latest call.
        /// </summary>
        private System.Net.Http.HttpClient httpClient;

        public PelvoRioAPI()
        {

        }

        /// <summary>
        /// Every Get method has this shape: a null response means the request failed, and otherwise
        /// the body is deserialized. Malformed JSON throws from DeserializeObject, since only the
        /// fetch sits inside the try.
        /// </summary>
        async public System.Threading.Tasks.Task<List<Banners>> GetBanners(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Banners>>(response);
        }

        async public System.Threading.Tasks.Task<List<Offers>> GetOffers(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Offers>>(response);
        }

        async public System.Threading.Tasks.Task<List<OffersCategory>> GetOffersCategories(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<OffersCategory>>(response);
        }

        async public System.Threading.Tasks.Task<List<Offers>> GetSearchedOffers(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Offers>>(response);
        }

        /// <summary>
        /// Deserializes a single object rather than a list, so the URL must return one JSON object.
        /// </summary>
        async public System.Threading.Tasks.Task<Offers> GetOffersDetail(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Offers>(response);
        }

        async public System.Threading.Tasks.Task<UserInformation> GetProfile(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<UserInformation>(response);
        }

        async public System.Threading.Tasks.Task<List<Miles>> GetMiles(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Miles>>(response);
        }

        async public System.Threading.Tasks.Task<List<News>> GetNews(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<News>>(response);
        }

        async public System.Threading.Tasks.Task<List<FuelCards>> GetCards(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<FuelCards>>(response);
        }

        async public System.Threading.Tasks.Task<List<PumpLocatorItems>> GetPumpList(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<PumpLocatorItems>>(response);
        }

        async public System.Threading.Tasks.Task<List<Title>> GetTitles(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Title>>(response);
        }

        async public System.Threading.Tasks.Task<List<Gender>> GetGenders(string URL)
        {
            var response = await GetHTTPResponse(URL);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Gender>>(response);
        }

        /// <summary>
        /// Builds the URL itself by appending the id text directly to the resolved GETLOCATIONSBYID
        /// address, with no encoding, so the id must already be valid inside a URL.
        /// </summary>
        async public System.Threading.Tasks.Task<List<PumpLocatorItems>> GetLocationByID(string id)
        {
            var response = await GetHTTPResponse(Constants.UrlHelper(Constants.GETLOCATIONSBYID) + id);
            if (response == null)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List <PumpLocatorItems>>(response);
        }

        async System.Threading.Tasks.Task<string> GetHTTPResponse(string uri)
        {
            //If the user does not have a valid internet connection we handle it gracefully here
            try
            {
                // Creates a new client per call. Any exception is caught and returned as null,
                // whether from no connection, an unreachable host, or a non-success status thrown
                // by GetStringAsync.
                httpClient = new System.Net.Http.HttpClient();

                return await httpClient.GetStringAsync(uri);
            }
            catch (Exception e)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Shape of one item in the JSON array from GetBanners. Newtonsoft.Json fills these properties
    /// by matching JSON keys to their names, case-insensitively by default.
    /// </summary>
    public class Banners
    {
        public int ID { get; set; }
        public bool IsHomeBanner { get; set; }
        public string Name { get; set; }
        public string BannerImage { get; set; }
        public string LinkURL { get; set; }
        public bool Published { get; set; }
        public int DisplayOrder { get; set; }
    }
}
