/*
 * Looks up the record nearest to a position and builds a DirectionRootView that routes from that
 * position to it. The code also handles the Android back button, which must be pressed twice to
 * leave the page. DrawSinglePoint uses the device location when no position is given, sends it to
 * a nearest-record endpoint, then fetches full details by the returned id. Every failure path
 * returns null rather than throwing. ShowToastMessage is set through RefreshPage and decides
 * whether back presses are handled at all.
 */
using PelvoRio.Geolocator;
using PelvoRio.Geolocator.Abstractions;
using PelvoRio.Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Geolocation = Xamarin.Essentials.Geolocation;
using Location = Xamarin.Essentials.Location;
using Position = PelvoRio.Geolocator.Abstractions.Position;

namespace PelvoRio
{
    public class CustomPage : ContentPage
    {
        /// <summary>
        /// Set only when DrawSinglePoint succeeds; a failed call leaves the previous route in
        /// place.
        /// </summary>
        public DirectionRootView DirectionRoute;
        /// <summary>
        /// When false, OnBackButtonPressed returns true for every press, so the back button does
        /// nothing on this page.
        /// </summary>
        public bool ShowToastMessage = true; 
        /// <summary>
        /// Window in milliseconds within which a second back press counts as a double press.
        /// </summary>
        long doublePressInterval_ms = 300;
        /// <summary>
        /// Starts at construction time, so a back press within 300 ms of creating the page passes
        /// straight to the base handler.
        /// </summary>
        DateTime lastPressTime = DateTime.Now;
        public CustomPage()
        {
            
        }

        /// <summary>
        /// Makes two chained HTTP calls: the first returns the nearest record's id, and the second
        /// returns that record's details. Either step returning no data yields null.
        /// </summary>
        public virtual async Task<DirectionRootView> DrawSinglePoint(Position fromPos = null, string fromplace = "")
        {
            DependencyService.Get<IAnalytics>().LogViews("PumplocatorView");
            try
            {
                // With no caller-supplied position, this block resolves the current device
                // location. It returns null if the permission check fails or location services are
                // off; in the second case an alert is shown first.
                if (fromPos == null)
                {
                    if (!(await Utils.CheckPermissions(Permissions.Abstractions.Permission.Location)))
                    {
                        return null;
                    }
                    var locator = CrossGeolocator.Current;
                    locator.DesiredAccuracy = 1;
                    if (!locator.IsGeolocationEnabled)
                    {
                        await App.Current.DisplayAlert("Location is not Enabled", "Go to settings->Location to enable the location service ", "OK");
                        return null;
                    }
                    // Medium accuracy with a 10 second timeout. Latitude, longitude and timestamp
                    // are copied into the geolocator Position type used by the rest of the method.
                    var newlocation = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, timeout: TimeSpan.FromSeconds(10)));
                    fromPos = new Position();
                    fromPos.Latitude = newlocation.Latitude;
                    fromPos.Longitude = newlocation.Longitude;
                    fromPos.Timestamp = newlocation.Timestamp;
                }
                if(fromPos == null)
                {
                    return null;
                }
              var fromPosition = new Xamarin.Forms.Maps.Position(fromPos.Latitude, fromPos.Longitude);
              // Coordinates are written with the invariant culture, so the query text is the same
              // whatever the device locale.
              var nearestpumpRes = HttpConnection.GetstringData(Constants.UrlHelper(Constants.NEARESRPUMP) + "lat=" + fromPosition.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "&lon=" + fromPosition.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (nearestpumpRes == null)
                {
                    return null;//no data found
                }
                var nearestpumpjson = JsonConvert.DeserializeObject<RootObject>(nearestpumpRes);
                // Only the first returned document's id is used; an empty result list yields null.
                if (nearestpumpjson.response.docs.Count > 0)
                {
                    var HttpResponse = HttpConnection.GetstringData(Constants.UrlHelper(Constants.GETLOCATIONSBYID) +
                        nearestpumpjson.response.docs[0].id.ToString());
                    if (HttpResponse == null)
                    {
                        return null;//no data found
                    }
                    List<PumpLocatorItems> stations = JsonConvert.DeserializeObject<List<PumpLocatorItems>>(HttpResponse);
                    // The first details entry is both the route destination and the selected item.
                    if (stations.Count > 0)
                    {
                        NavigateToLocationVM NavigateToLocationData = new NavigateToLocationVM(
                      fromPosition, "", stations[0]
                      );
                        NavigateToLocationData.SelectedItem = stations[0];
                        DirectionRoute = new DirectionRootView(
                            NavigateToLocationData);
                        return DirectionRoute;
                    }
                    return null;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing location or JSON that fails to deserialize,
                // ends here, so callers only need to check for null.
                return null;
            }
        }
       async Task<Position> GetGPS()
        {
            Position localposition = null;
            try
            {
                if (!(await Utils.CheckPermissions(Permissions.Abstractions.Permission.Location)))
                {
                    return localposition;
                }

                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 1;
                if (!locator.IsGeolocationEnabled)
                {
                    await App.Current.DisplayAlert("Location is not Enabled", "Go to settings->Location to enable the location service ", "OK");
                    return null;
                }
                return localposition;
            }
            catch (Exception ex)
            {
                return localposition;
            }
        }
        protected override bool OnBackButtonPressed()
        {
            if (!ShowToastMessage)
                return true;
            // The double-press rule applies only on Android; other platforms use default back
            // navigation.
            if (Device.OS == TargetPlatform.Android)
            {
                DateTime currentTime = DateTime.Now;
                // Example: a first press at 0 ms shows the toast, and a second press at 250 ms is
                // within 300 ms, so the page navigates back. A second press at 400 ms instead
                // shows the toast again and restarts the window.
                if ((currentTime - lastPressTime).TotalMilliseconds <= doublePressInterval_ms)
                {
                    lastPressTime = currentTime;
                    return base.OnBackButtonPressed();
                }
                // Returning true consumes this press, and lastPressTime records it for the next
                // comparison.
                DependencyService.Get<IToastText>().ShowToastText("Press Twice to Exit activity", ToastLength.Long);
                lastPressTime = currentTime;
                return true;
            }
            else 
                return base.OnBackButtonPressed();
        }
        /// <summary>
        /// Sets only the flag; a value of false makes the back button inert on this page.
        /// </summary>
        public virtual void RefreshPage(bool showToast)
        {
            ShowToastMessage = showToast;
        }
    }
}
