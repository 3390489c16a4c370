/*
 * Wraps one shared HttpClient in synchronous helpers for GET (as a string or as a response), POST
 * and DELETE. Each helper first asks the platform INetworkConnection service, resolved through
 * DependencyService, whether a connection exists; if not, it shows an alert and returns null.
 * Otherwise it blocks on the async client call through Result and returns its value. Any
 * exception, including one from the network check, is caught and turned into null, so callers get
 * null both when offline and when a call fails.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using priroVel.Forms.Network;

namespace PelvoRio
{
    public static class HttpConnection
    {
        /// <summary>
        /// One client instance is used by every helper, so all requests share its handler and
        /// default settings.
        /// </summary>
        static HttpClient client = new HttpClient();
        public static string GetstringData(string query)
        {
            try
            {
                var CheckNetwork = DependencyService.Get<INetworkConnection>().CheckNetworkConnection();

                if (!CheckNetwork)
                {
                    // The alert task is not awaited, so null is returned at once while the alert
                    // is still being shown.
                    App.Current.DisplayAlert("No Internet Connection", "You are not connected to the internet, please check your data connection.", "OK");
                    return null;
                }
                // GetStringAsync throws on a non-success status, which the catch below turns into
                // null; GetData instead returns the response for any status.
                return client.GetStringAsync(query).Result;

            }
            catch (Exception e)
            {
                return null;
            }
        }

        public static HttpResponseMessage GetData(string query)
        {
            try
            {
                var CheckNetwork = DependencyService.Get<INetworkConnection>().CheckNetworkConnection();

                if (!CheckNetwork)
                {
                    App.Current.DisplayAlert("No Internet Connection", "You are not connected to the internet, please check your data connection.", "OK");
                    return null;
                }

                return client.GetAsync(query).Result;

            }
            catch (Exception e)
            {
                return null;
            }
        }
        public static HttpResponseMessage PostData(string query, HttpContent content)
        {
            try
            {
              
                var CheckNetwork = DependencyService.Get<INetworkConnection>().CheckNetworkConnection();

                if(!CheckNetwork)
                {
                    App.Current.DisplayAlert("No Internet Connection", "You are not connected to the internet, please check your data connection.", "OK");
                    return null;
                }

                return client.PostAsync(query, content).Result;

            }
            catch (Exception e)
            {
                return null;
            }
        }
        /// <summary>
        /// Same contract as GetData: response on any status, null when offline or on an exception.
        /// </summary>
        public static HttpResponseMessage Delete(string query)
        {
            try
            {

                var CheckNetwork = DependencyService.Get<INetworkConnection>().CheckNetworkConnection();

                if (!CheckNetwork)
                {
                    App.Current.DisplayAlert("No Internet Connection", "You are not connected to the internet, please check your data connection.", "OK");
                    return null;
                }

                return client.DeleteAsync(query).Result;

            }
            catch (Exception e)
            {
                return null;
            }
        }
    }
}
