// Stands in for the app's backend web API: every endpoint the app's Constants name, with the
// request and response shapes and status codes the app's code reads.
// Start: dotnet run --project stubs/Api -- --urls http://127.0.0.1:5080
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using PelvoRioApi;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "data"));

User UserById(int id) => store.Users.FirstOrDefault(u => u.ID == id);

IResult Record(string kind, JsonObject body, string message)
{
    lock (store.Gate)
        store.Messages.Add((kind, body));
    Console.WriteLine($"{kind}: {body.ToJsonString()}");
    return Results.Ok(new { Message = message });
}

#region --Account--

app.MapPost("api/Users/Login", async (HttpRequest req) =>
{
    var body = await Http.Body(req);
    var password = Http.Str(body, "Password");
    lock (store.Gate)
    {
        var user = store.FindByEmail(Http.Str(body, "UserName"));
        return user != null && !string.IsNullOrEmpty(password) && user.Password == password
            ? Results.Ok(user) : Results.Unauthorized();
    }
});

app.MapGet("api/Users/GetProfile", (HttpRequest req) =>
{
    lock (store.Gate)
    {
        var user = UserById(Http.LeadingInt(Http.Query(req, "id")));
        return user == null ? Results.NotFound() : Results.Ok(user);
    }
});

app.MapPost("api/Users/Register", async (HttpRequest req) =>
{
    var body = await Http.Body(req);
    var password = Http.Str(body, "Password");
    if (string.IsNullOrWhiteSpace(Http.Str(body, "Email")) || string.IsNullOrEmpty(password))
        return Results.BadRequest(new { Message = "Email and Password are required" });
    lock (store.Gate)
    {
        if (store.FindByEmail(Http.Str(body, "Email")) != null)
            return Results.Conflict(new { Message = "Email already registered" });
        var user = new User { Password = password };
        store.FillProfile(user, body);
        store.AddUser(user);
        return Results.Created("api/Users/GetProfile?id=" + user.ID, user);
    }
});

app.MapGet("api/Users/IsEmailExist", (HttpRequest req) =>
{
    lock (store.Gate)
        return Results.Text(store.FindByEmail(Http.Query(req, "email")) != null ? "true" : "false", "text/plain");
});

app.MapPost("api/Users/ProfileUpdate", async (HttpRequest req) =>
{
    var body = await Http.Body(req);
    var email = Http.Str(body, "Email");
    lock (store.Gate)
    {
        var user = UserById(Http.Int(body, "ID"));
        if (user == null)
            return Results.NotFound(new { Message = "Unknown user" });
        if (string.IsNullOrWhiteSpace(email))
            return Results.BadRequest(new { Message = "Email is required" });
        var owner = store.FindByEmail(email);
        if (owner != null && owner != user)
            return Results.Conflict(new { Message = "Email already registered" });
        store.FillProfile(user, body);
        return Results.Ok(user);
    }
});

app.MapPost("api/Users/ChangePassword", async (HttpRequest req) =>
{
    var body = await Http.Body(req);
    var newPassword = Http.Str(body, "NewPassword");
    lock (store.Gate)
    {
        var user = UserById(Http.Int(body, "Id"));
        if (user == null)
            return Results.NotFound(new { Message = "Unknown user" });
        if (!string.Equals(user.Email, Http.Str(body, "Email"), StringComparison.OrdinalIgnoreCase) || user.Password != Http.Str(body, "OldPassword"))
            return Results.Unauthorized();
        if (string.IsNullOrEmpty(newPassword))
            return Results.BadRequest(new { Message = "NewPassword is required" });
        user.Password = newPassword;
        return Results.Ok(new { Message = "Password changed" });
    }
});

app.MapPost("api/Users/ForgotPassword", async (HttpRequest req) =>
{
    var body = await Http.Body(req);
    User user;
    lock (store.Gate)
        user = store.FindByEmail(Http.Str(body, "Email"));
    return user == null ? Results.NotFound(new { Message = "Email address not recognised" })
        : Record("ForgotPassword", body, "Your password has been emailed to " + user.Email);
});

#endregion --Account--

#region --Lookups--

app.MapGet("api/Lookup/Titles", () => store.Lookups.Titles);
app.MapGet("api/Lookup/Genders", () => store.Lookups.Genders);
app.MapGet("api/Lookup/Miles", () => store.Lookups.Miles);
app.MapGet("api/Lookup/CardTypes", () => store.Lookups.CardTypes);

#endregion --Lookups--

#region --Stations--

// Stations within "distance" miles of (lat, lon), nearest first, that accept any of the listed
// cards (none listed = any fuel card; the Mse endpoints serve My Service Expert sites only) and
// meet each flag set to "1"/"True".
IResult Search(JsonObject body, bool mse)
{
    var lat = Http.Number(Http.Str(body, "lat"));
    var lon = Http.Number(Http.Str(body, "lon"));
    var distance = Http.Number(Http.Str(body, "distance"));
    if (lat == null || lon == null || distance == null)
        return Results.BadRequest(new { Message = "lat, lon and distance are required" });
    var cards = mse ? new HashSet<string> { Store.MseCardId }
        : (Http.Str(body, "cardtypes") ?? "").Split(',').Select(s => s.Trim()).Where(s => int.TryParse(s, out var id) && id >= 0).ToHashSet();
    bool flag(string key) => Http.Bool(body, key);
    var docs = store.ByDistance(lat.Value, lon.Value).Where(s => Store.MilesTo(s, lat.Value, lon.Value) <= distance
        && (cards.Count == 0 ? Store.IsFuelStation(s) : s.cardtypeids.Any(cards.Contains))
        && (!flag("hgv") || s.hgv)
        && (!flag("open24hours") || s.open24hours)
        && (!flag("corelocation") || s.corelocation)
        && (!flag("excludesupermarket") || !s.supermarket)
        && (!flag("excludeshellsite") || !s.brand.Equals("Shell", StringComparison.OrdinalIgnoreCase))).ToList();
    return Results.Ok(new { response = new { numFound = docs.Count, start = 0, docs } });
}

app.MapPost("api/Sites/Single", async (HttpRequest req) => Search(await Http.Body(req), false));
app.MapPost("api/Sites/SingleMse", async (HttpRequest req) => Search(await Http.Body(req), true));
app.MapPost("api/Sites/FromTo", async (HttpRequest req) => Search(await Http.Body(req), false));
app.MapPost("api/Sites/FromToMse", async (HttpRequest req) => Search(await Http.Body(req), true));

app.MapGet("api/Sites/Nearest", (HttpRequest req) =>
{
    var lat = Http.Number(Http.Query(req, "lat"));
    var lon = Http.Number(Http.Query(req, "lon"));
    if (lat == null || lon == null)
        return Results.BadRequest(new { Message = "lat and lon are required" });
    var docs = store.ByDistance(lat.Value, lon.Value).Where(Store.IsFuelStation).Take(10).ToList();
    return Results.Ok(new { response = new { numFound = docs.Count, start = 0, docs } });
});

app.MapGet("api/Sites/GetLocationsById", (HttpRequest req) =>
{
    var id = Http.Query(req, "id")?.Trim();
    return store.Stations.Where(s => s.id == id).ToList();
});

#endregion --Stations--

#region --Notifications--

app.MapGet("api/Notifications/ByUser", (HttpRequest req) =>
{
    var userId = Http.LeadingInt(Http.Query(req, "userId"));
    lock (store.Gate)
        return store.Notifications.Where(n => n.UserId == userId).ToList();
});

app.MapPost("api/Notifications/IsRead", async (HttpRequest req) =>
{
    var body = await Http.Body(req);
    lock (store.Gate)
    {
        var item = store.Notifications.FirstOrDefault(n => n.NotificationId == Http.Int(body, "NotificationId") && n.UserId == Http.Int(body, "UserId"));
        if (item == null)
            return Results.NotFound(new { Message = "Unknown notification" });
        item.IsNotificationRead = Http.Str(body, "IsRead") == null || Http.Bool(body, "IsRead");
        return Results.Ok(item);
    }
});

// The user id is read up to its last digit, so the URL still works if the app glued a base URL
// after it.
app.MapGet("api/Notifications/Delete", (HttpRequest req) =>
{
    var userId = Http.LeadingInt(Http.Query(req, "UserId"));
    var id = Http.LeadingInt(Http.Query(req, "NotificationId"));
    lock (store.Gate)
    {
        var item = store.Notifications.FirstOrDefault(n => n.NotificationId == id && n.UserId == userId);
        if (item == null)
            return Results.NotFound(new { Message = "Unknown notification" });
        store.Notifications.Remove(item);
        return Results.Ok(item);
    }
});

#endregion --Notifications--

#region --Offers and news--

app.MapGet("api/Offers/Categories", () => store.Offers.Categories.OrderBy(c => c.DisplayOrder).ToList());

app.MapGet("api/Offers/ByCategory", (HttpRequest req) =>
{
    var category = Http.Query(req, "categoryId")?.Trim();
    return store.CurrentOffers().Where(o => string.IsNullOrEmpty(category) || o.OfferCategoryId == category).ToList();
});

app.MapGet("api/Offers/Search", (HttpRequest req) =>
{
    var text = Http.Query(req, "text")?.Trim() ?? "";
    bool has(string s) => (s ?? "").Contains(text, StringComparison.OrdinalIgnoreCase);
    return store.CurrentOffers().Where(o => has(o.Title) || has(o.ShortDescription) || has(Regex.Replace(o.OfferContent ?? "", "<[^>]*>", " "))).ToList();
});

app.MapGet("api/Offers/GetById", (HttpRequest req) =>
{
    var id = Http.LeadingInt(Http.Query(req, "id"));
    var offer = store.CurrentOffers().FirstOrDefault(o => o.ID == id);
    return offer == null ? Results.NotFound() : Results.Ok(offer);
});

app.MapGet("api/News/All", () => store.News);

#endregion --Offers and news--

#region --Contact and push--

app.MapPost("api/Contact/AppIssue", async (HttpRequest req) =>
{
    var body = await Http.Body(req);
    return string.IsNullOrWhiteSpace(Http.Str(body, "Email")) || string.IsNullOrWhiteSpace(Http.Str(body, "IssueDetail"))
        ? Results.BadRequest(new { Message = "Email and IssueDetail are required" })
        : Record("AppIssue", body, "Issue reported");
});

app.MapPost("api/Contact/FuelEnquiry", async (HttpRequest req) =>
{
    var body = await Http.Body(req);
    return string.IsNullOrWhiteSpace(Http.Str(body, "Email")) || string.IsNullOrWhiteSpace(Http.Str(body, "Name"))
        ? Results.BadRequest(new { Message = "Name and Email are required" })
        : Record("FuelEnquiry", body, "Enquiry sent");
});

app.MapPost("api/Contact/RecommendAFriend", async (HttpRequest req) =>
{
    var body = await Http.Body(req);
    var friend = Http.Str(body, "FriendEmail");
    return string.IsNullOrWhiteSpace(friend)
        ? Results.BadRequest(new { Message = "FriendEmail is required" })
        : Record("RecommendAFriend", body, $"Thank you {Http.Str(body, "YourName")}, your recommendation has been sent to {friend}.");
});

app.MapPost("api/Fcm/Register", async (HttpRequest req) =>
{
    var body = await Http.Body(req);
    var token = Http.Str(body, "FCMToken");
    if (string.IsNullOrWhiteSpace(token))
        return Results.BadRequest(new { Message = "FCMToken is required" });
    lock (store.Gate)
    {
        var entry = store.Tokens.FirstOrDefault(t => t.FCMToken == token);
        if (entry == null)
            store.Tokens.Add(entry = new PushToken { Id = store.Tokens.Count == 0 ? 1 : store.Tokens.Max(t => t.Id) + 1, FCMToken = token });
        entry.UserId = Http.Int(body, "UserId");
        return Results.Ok(entry);
    }
});

app.MapGet("api/Fcm/Unregister", (HttpRequest req) =>
{
    var token = Http.Query(req, "token");
    lock (store.Gate)
        return store.Tokens.RemoveAll(t => t.FCMToken == token) == 0 ? Results.NotFound() : Results.Ok();
});

#endregion --Contact and push--

app.Run();
