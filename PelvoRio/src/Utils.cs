/*
 * Provides a permission check and a one-shot GPS read. CheckPermissions asks the permissions
 * plugin for the current status and then either returns true, requests the permission, or shows an
 * alert offering to open the app settings and returns false. GetGPS runs that check for location
 * before it touches the geolocator plugin.
 */
using System;
using System.Threading.Tasks;
using PelvoRio.Geolocator;
using PelvoRio.Geolocator.Abstractions;
using PelvoRio.Permissions;
using PelvoRio.Permissions.Abstractions;
using Xamarin.Forms;

namespace PelvoRio
{
    public static class Utils
    {
        public static async Task<bool> CheckPermissions(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            var mustRequest = false;

            // On iOS, an Unknown status is not requested here: the user is pointed to Settings,
            // and the method returns false whichever button is pressed.
            if (status == PermissionStatus.Unknown)
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    var title = string.Format("{0} Permission", permission);
                    var question = string.Format("To use this plugin the {0} permission is required. Please go into Settings and turn on {1} for the app.", permission, permission);
                    var positive = "Settings";
                    var negative = "Maybe Later";
                    // With no current application or main page, the alert cannot be shown, so the
                    // null task ends the check as false.
                    var task = Application.Current?.MainPage?.DisplayAlert(title, question, positive, negative);
                    if(task == null)
                        return false;

                    var result = await task;
                    if (result)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }
                    return false;
                }

                mustRequest = true;
            }

            // Reached for an Unknown status on platforms other than iOS, or for any other status
            // except Granted, such as Denied; a Granted status falls straight through to true.
            if (mustRequest || status != PermissionStatus.Granted)
            {
                var request = await CrossPermissions.Current.RequestPermissionsAsync(new[] { permission });
                // If the result dictionary lacks the permission, the request counts as a success
                // and the method returns true.
                if (request.ContainsKey(permission) && request[permission] != PermissionStatus.Granted)
                {
                    var title = string.Format("{0} Permission", permission);
                    var question = string.Format("To use the plugin the {0} permission is required.", permission);
                    var positive = "Settings";
                    var negative = "Maybe Later";
                    var task = Application.Current?.MainPage?.DisplayAlert(title, question, positive, negative);
                    if (task == null)
                        return false;

                    var result = await task;
                    if (result)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }
                    return false;
                }
            }

            return true;
        }


        public static async Task<Position> GetGPS()
        {
            Position position = null;
            try
            {
                if (!await CheckPermissions(Permission.Location))
                {
                    return position;
                }

                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 1;

                // Callers get null here, just as for a missing permission or a failure, so a null
                // result alone does not say which case occurred.
                if (!locator.IsGeolocationEnabled)
                {
                    await App.Current.DisplayAlert("Location is not Enabled", "Go to settings->Location to enable the location service ", "OK");
                    return null;

                }
                // Waits at most one second for a fix; an exception from this call is caught and
                // yields the still-null position.
                position = await locator.GetPositionAsync(TimeSpan.FromSeconds(1.00), null, false);

                return position;
            }
            catch (Exception e)
            {
                return position;
            }
        }
    }
}
