// Stands in for the app's backend web API: the seed data read from data/*.json and everything
// users change, kept in memory while the server runs.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PelvoRioApi
{
    public class Store
    {
        public const string MseCardId = "19";
        public const string MseName = "My Service Expert";

        static readonly JsonSerializerOptions ReadOptions = new()
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        /// <summary>
        /// Lock held while users, notifications, tokens or messages are read or changed.
        /// </summary>
        public readonly object Gate = new();

        public Lookups Lookups { get; private set; }
        public List<Station> Stations { get; private set; }
        public OfferData Offers { get; private set; }
        public List<News> News { get; private set; }
        public List<User> Users { get; } = new();
        public List<NotificationRoot> Notifications { get; } = new();
        public List<PushToken> Tokens { get; } = new();
        public List<(string Kind, JsonObject Body)> Messages { get; } = new();
        List<Notification> notificationSeed;
        int nextNotificationId = 1;

        #region --Loading--

        public static Store Load(string folder)
        {
            T Read<T>(string name) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(folder, name)), ReadOptions);
            var store = new Store
            {
                Lookups = Read<Lookups>("lookups.json"),
                Stations = Read<List<Station>>("stations.json"),
                Offers = Read<OfferData>("offers.json"),
                News = Read<List<News>>("news.json"),
                notificationSeed = Read<List<Notification>>("notifications.json")
            };
            foreach (var station in store.Stations)
                station.cardtypename = station.cardtypeids.Contains(MseCardId) ? MseName
                    : string.Join(", ", station.cardtypeids.Select(id => store.Lookups.CardTypes.FirstOrDefault(c => c.ID.ToString() == id)?.CardName).Where(n => n != null));
            foreach (var user in Read<List<User>>("users.json"))
                store.AddUser(user);
            return store;
        }

        #endregion --Loading--

        #region --Users--

        /// <summary>
        /// Gives the user the next id and a copy of every seed notification.
        /// </summary>
        public User AddUser(User user)
        {
            user.ID = Users.Count == 0 ? 1 : Users.Max(u => u.ID) + 1;
            Users.Add(user);
            foreach (var n in notificationSeed)
                Notifications.Add(new NotificationRoot { NotificationId = nextNotificationId++, UserId = user.ID, Notification = n });
            return user;
        }

        public User FindByEmail(string email) =>
            Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Copies the profile fields of a UserInformation body onto the user. Only card rows with a
        /// card type are kept; CardTypes keeps the known card ids, taken from the rows when absent.
        /// </summary>
        public void FillProfile(User user, JsonObject body)
        {
            user.Email = Http.Str(body, "Email")?.Trim();
            user.Title = Http.Str(body, "Title");
            user.FirstName = Http.Str(body, "FirstName");
            user.LastName = Http.Str(body, "LastName");
            user.Gender = Http.Str(body, "Gender");
            user.Company = Http.Str(body, "Company");
            user.Phone = Http.Str(body, "Phone");
            user.Age = Http.Str(body, "Age");
            user.NewsLetter = Http.Bool(body, "NewsLetter");
            user.HaveFuelCard = Http.Bool(body, "HaveFuelCard");
            user.UsersFuelCardDetails = new();
            foreach (var row in body["UsersFuelCardDetails"] as JsonArray ?? new JsonArray())
            {
                if (int.TryParse(Http.Str(row, "CardType"), out var type) && type >= 0)
                    user.UsersFuelCardDetails.Add(new FuelCardRow { CardType = type, CardNumber = Http.Str(row, "CardNumber") ?? "", cardIndex = user.UsersFuelCardDetails.Count });
            }
            var ids = Http.Str(body, "CardTypes");
            if (string.IsNullOrWhiteSpace(ids))
                ids = string.Join(",", user.UsersFuelCardDetails.Select(r => r.CardType));
            user.CardTypes = string.Join(",", ids.Split(',')
                .Select(s => int.TryParse(s.Trim(), out var id) ? id : -1)
                .Where(id => id >= 0 && Lookups.CardTypes.Any(c => c.ID == id))
                .Distinct());
        }

        #endregion --Users--

        #region --Stations--

        /// <summary>
        /// Great-circle distance in miles.
        /// </summary>
        public static double Miles(double lat1, double lon1, double lat2, double lon2)
        {
            double rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2)
                + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
            return 3958.8 * 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        public static double MilesTo(Station s, double lat, double lon) =>
            Miles(lat, lon, double.Parse(s.latitude, CultureInfo.InvariantCulture), double.Parse(s.longitude, CultureInfo.InvariantCulture));

        /// <summary>
        /// A station taking some fuel card, not only a My Service Expert site.
        /// </summary>
        public static bool IsFuelStation(Station s) => s.cardtypeids.Any(id => id != MseCardId);

        /// <summary>
        /// Stations by distance from (lat, lon), nearest first.
        /// </summary>
        public IEnumerable<Station> ByDistance(double lat, double lon) =>
            Stations.OrderBy(s => MilesTo(s, lat, lon));

        #endregion --Stations--

        #region --Offers--

        /// <summary>
        /// Published offers that are not expired (by flag or date), deleted or archived.
        /// </summary>
        public IEnumerable<Offer> CurrentOffers() => Offers.Offers.Where(o => o.Published && !o.Expired && !o.Deleted && !o.Archived
            && (!DateTime.TryParse(o.ExpiryDate, CultureInfo.InvariantCulture, out var end) || end >= DateTime.Today));

        #endregion --Offers--
    }
}
