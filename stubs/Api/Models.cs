// Stands in for the app's backend web API: the records it keeps and answers with. Property names
// are the JSON keys the app reads (its Newtonsoft reading is case-insensitive, except that a
// notification's date must come as notificationDateTime).
namespace PelvoRioApi
{
    public class User
    {
        public int ID { get; set; }
        public string UserName => Email;
        public string Password { get; set; }
        public string Email { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public string Company { get; set; }
        public string Phone { get; set; }
        public string Age { get; set; }
        public bool NewsLetter { get; set; }
        public bool HaveFuelCard { get; set; }
        public string CardTypes { get; set; } = "";
        public List<FuelCardRow> UsersFuelCardDetails { get; set; } = new();
        public bool IsLoggedin { get; set; }
    }

    public class FuelCardRow
    {
        public int CardType { get; set; }
        public string CardNumber { get; set; } = "";
        public int cardIndex { get; set; }
    }

    public class Station
    {
        public string id { get; set; }
        public string brand { get; set; }
        public string sitename { get; set; }
        public string fulladdress { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public List<string> cardtypeids { get; set; } = new();
        public string cardtypename { get; set; } = "";
        public bool hgv { get; set; }
        public bool open24hours { get; set; }
        public bool shop { get; set; }
        public bool carwash { get; set; }
        public bool lpg { get; set; }
        public bool corelocation { get; set; }
        public bool shellhgv { get; set; }
        public bool supermarket { get; set; }
    }

    public class TextValue
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }

    public class Mile
    {
        public string Text { get; set; }
        public int Value { get; set; }
    }

    public class CardType
    {
        public int ID { get; set; }
        public string CardName { get; set; }
        public string CardLogo { get; set; } = "";
        public string NetworkIds { get; set; } = "";
        public string Active { get; set; } = "True";
    }

    public class Lookups
    {
        public List<TextValue> Titles { get; set; } = new();
        public List<TextValue> Genders { get; set; } = new();
        public List<Mile> Miles { get; set; } = new();
        public List<CardType> CardTypes { get; set; } = new();
    }

    public class OfferCategory
    {
        public int ID { get; set; }
        public string OfferCategoryName { get; set; }
        public int DisplayOrder { get; set; }
    }

    public class Offer
    {
        public int ID { get; set; }
        public string CardTypeIds { get; set; } = "";
        public string[] TeamList { get; set; } = [];
        public int BrandId { get; set; }
        public string[] BrandList { get; set; } = [];
        public string Title { get; set; } = "";
        public string ShortDescription { get; set; } = "";
        public string OfferContent { get; set; } = "";
        public string ThumbImage { get; set; } = "";
        public string LargeImage { get; set; } = "";
        public string Startdate { get; set; } = "";
        public string ExpiryDate { get; set; } = "";
        public string PostedBy { get; set; } = "";
        public string ExtLinkURL { get; set; } = "";
        public bool IsHomeOffer { get; set; }
        public bool Expired { get; set; }
        public bool Deleted { get; set; }
        public string CreatedOnUtc { get; set; } = "";
        public string UpdatedOnUtc { get; set; } = "";
        public string href { get; set; } = "";
        public bool Published { get; set; }
        public bool Archived { get; set; }
        public string OfferCategoryId { get; set; } = "";
    }

    public class OfferData
    {
        public List<OfferCategory> Categories { get; set; } = new();
        public List<Offer> Offers { get; set; } = new();
    }

    public class News
    {
        public string Title { get; set; }
        public string ShortDesc { get; set; }
        public string Content { get; set; }
        public string Link { get; set; }
    }

    public class Notification
    {
        public int ID { get; set; }
        public string NotificationRef { get; set; } = "";
        public int NotificationRefId { get; set; }
        public string Title { get; set; }
        public string ShortDescription { get; set; }
        public string Description { get; set; }
        public string Offerss { get; set; }
        public string notificationDateTime { get; set; }
    }

    public class NotificationRoot
    {
        public int NotificationId { get; set; }
        public int UserId { get; set; }
        public bool IsNotificationRead { get; set; }
        public Notification Notification { get; set; }
    }

    public class PushToken
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string FCMToken { get; set; }
    }
}
