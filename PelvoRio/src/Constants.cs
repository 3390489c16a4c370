using System;

namespace PelvoRio
{
    /// <summary>
    /// Relative paths of the backend web API. Each value ends exactly where the caller goes on
    /// concatenating: "?" when the caller appends "name=value" pairs, "=" when it appends one
    /// value, nothing when it posts a body.
    /// </summary>
    public static class Constants
    {
        #region --Account--
        public const string LOGIN = "api/Users/Login";
        public const string GETPROFILE = "api/Users/GetProfile?id=";
        public const string PROFILEUPDATE = "api/Users/ProfileUpdate";
        public const string REGESTRATION = "api/Users/Register";
        public const string ISEMAILEXIST = "api/Users/IsEmailExist?email=";
        public const string CHANGEPASSWORD = "api/Users/ChangePassword?";
        public const string FORGOTPASSWORD = "api/Users/ForgotPassword";
        #endregion --Account--

        #region --Lookups--
        public const string GETTITLES = "api/Lookup/Titles";
        public const string GETGENDERS = "api/Lookup/Genders";
        public const string CARDTYPES = "api/Lookup/CardTypes";
        public const string GETMILES = "api/Lookup/Miles";
        #endregion --Lookups--

        #region --Stations--
        public const string NEARESRPUMP = "api/Sites/Nearest?";
        public const string GETLOCATIONSBYID = "api/Sites/GetLocationsById?id=";
        public const string SINGLEPOSTCODE = "api/Sites/Single";
        public const string SINGLEMSEPOSTCODE = "api/Sites/SingleMse";
        public const string FROMTOPOSTCODE = "api/Sites/FromTo";
        public const string FROMTOMSEPOSTCODE = "api/Sites/FromToMse";
        #endregion --Stations--

        #region --Notifications--
        public const string GETUSERBYNOTIFICATIONID = "api/Notifications/ByUser?userId=";
        public const string ISNOTIFICATIONREAD = "api/Notifications/IsRead";
        public const string NOTIFICATIONDELETE1 = "api/Notifications/Delete?UserId=";
        /// <summary>
        /// Glued into the middle of the delete URL, so UrlHelper returns it unchanged.
        /// </summary>
        public const string NOTIFICATIONDELETE2 = "&NotificationId=";
        #endregion --Notifications--

        #region --Offers and news--
        public const string GETOFFERSCATEGORY = "api/Offers/Categories";
        public const string GETOFFERSBYCATEGORYID = "api/Offers/ByCategory?categoryId=";
        public const string GETOFFERSNYSEARCH = "api/Offers/Search?text=";
        public const string GETALLOFFERSBYID = "api/Offers/GetById?id=";
        public const string GETALLNEWS = "api/News/All";
        #endregion --Offers and news--

        #region --Contact and push--
        public const string APPISSUEREPORT = "api/Contact/AppIssue";
        public const string FUELENQUIERY = "api/Contact/FuelEnquiry";
        public const string RECOMMENDAFRIEND = "api/Contact/RecommendAFriend";
        public const string FCMREGISTER = "api/Fcm/Register";
        public const string UNFCMREGISTER = "api/Fcm/Unregister?token=";
        #endregion --Contact and push--

        /// <summary>
        /// Base URL of the API: environment variable PELVORIO_API, else http://127.0.0.1:5080/.
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("PELVORIO_API");
                if (string.IsNullOrWhiteSpace(url))
                    url = "http://127.0.0.1:5080/";
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        /// <summary>
        /// Puts the base URL before a path. A query fragment ("&amp;...", glued into the middle of a
        /// URL) is returned unchanged.
        /// </summary>
        public static string UrlHelper(string path)
        {
            if (path.StartsWith("&"))
                return path;
            return BaseUrl + path;
        }
    }
}
