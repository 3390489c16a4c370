using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using StandInPhone;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelvoRio.Tests
{
    /// <summary>
    /// Starts the API stand-in once per run and the app on the stand-in phone for each test, and
    /// drives the pages as a user would.
    /// </summary>
    public static class Harness
    {
        /// <summary>
        /// Default login for LogIn and for saved-login starts, used by every test that does not
        /// register its own user.
        /// </summary>
        public const string DemoEmail = "demo@pelvorio.test";
        public const string DemoPassword = "Passw0rd!";
        static Process api;
        /// <summary>
        /// The app built by the previous Start, kept so Reset can unsubscribe it before the next
        /// one is built.
        /// </summary>
        static App app;

        public static string ApiBase { get; private set; }

        static void StartApi()
        {
            if (api != null)
            {
                return;
            }
            var root = AppContext.BaseDirectory;
            // Walks up from the test binaries' folder until it reaches the folder holding
            // PelvoRio.sln, which is the root the stub's path is built from.
            while (!File.Exists(Path.Combine(root, "PelvoRio.sln")))
            {
                // TrimEnd drops a trailing slash first; otherwise GetDirectoryName would only
                // strip that slash and the loop would not move up.
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            // Uses the stub built in the same configuration as the tests, judged by a /Release/
            // segment in the test output path.
            var configuration = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
            // Binding port 0 makes the OS pick a free port; the listener is stopped right away so
            // the stub can bind that same port.
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ApiBase = "http://127.0.0.1:" + port + "/";
            var dll = Path.Combine(root, "stubs", "Api", "bin", configuration, "net10.0", "Api.dll");
            // Output and error are redirected and drained by the BeginOutputReadLine and
            // BeginErrorReadLine calls below, so full pipes cannot block the child.
            api = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls " + ApiBase) { RedirectStandardOutput = true, RedirectStandardError = true });
            api.OutputDataReceived += (s, e) => { };
            api.BeginOutputReadLine();
            api.BeginErrorReadLine();
            // Kills the stub and its child processes when the test process exits.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => api.Kill(true);
            // Published for the app under test, which reads its API address from this variable;
            // OffersNewsTests swaps it for a while to make calls fail.
            Environment.SetEnvironmentVariable("PELVORIO_API", ApiBase);
            using var client = new HttpClient();
            var watch = Stopwatch.StartNew();
            // Polls a lookup endpoint every 100 ms until it answers with success. Connection
            // errors while the stub is still starting count as not ready. After 30 s the method
            // returns either way.
            while (watch.ElapsedMilliseconds < 30000 && !((Func<bool>)(() =>
            {
                try
                {
                    return client.GetAsync(ApiBase + "api/Lookup/Miles").Result.IsSuccessStatusCode;
                }
                catch (Exception)
                {
                    return false;
                }
            }))())
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>The host's start: phone Init, new App(), start. A saved login is written first when given.</summary>
        public static App Start(bool online = true, string savedEmail = null, string savedPassword = null, string gps = null)
        {
            StartApi();
            Reset();
            // A fresh GUID-named folder under the temp directory for each test, so nothing an
            // earlier test wrote there is reused.
            Environment.SetEnvironmentVariable("PHONE_HOME", Path.Combine(Path.GetTempPath(), "pelvorio-tests", Guid.NewGuid().ToString("N")));
            Environment.SetEnvironmentVariable("PHONE_ONLINE", online ? "1" : "0");
            // A null gps removes the variable, so a value set by an earlier test does not linger.
            Environment.SetEnvironmentVariable("PHONE_GPS", gps);
            Phone.Quiet = true;
            Phone.Init();
            // Dialog answers are reset on every start: alerts are accepted and action sheets get
            // no choice unless a test sets otherwise.
            Phone.AlertAnswer = true;
            Phone.ActionSheetAnswer = null;
            // The saved login is written after Phone.Init and before the App exists, so the app
            // already has it when it starts.
            if (savedEmail != null)
            {
                PelvoRioSettings.SavedUserName = savedEmail;
                PelvoRioSettings.SavedPassword = savedPassword;
            }
            app = new App();
            Phone.Start(app);
            return app;
        }

        /// <summary>Forgets what an earlier test's app left in static state.</summary>
        static void Reset()
        {
            if (app != null)
            {
                // Otherwise the old app would still answer these page-switch messages alongside
                // the new one.
                MessagingCenter.Unsubscribe<object>(app, App.EVENT_LAUNCH_LOGIN_PAGE);
                MessagingCenter.Unsubscribe<object>(app, App.EVENT_LAUNCH_MAIN_PAGE);
            }
            // Pops popups one at a time, blocking on each, until the stack is empty.
            while (PopupNavigation.PopupStack.Count > 0)
            {
                PopupNavigation.PopAsync().Wait();
            }
            // Clears the locator's private cached user view model through reflection, so the new
            // app does not see the previous test's user.
            typeof(ViewModelLocator).GetField("_UserDetailsVM", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            var push = CrossFirebasePushNotification.Current;
            // The push plugin instance lives for the whole run. Nulling each of its delegate-typed
            // private fields drops the event handlers that earlier apps attached.
            foreach (var field in push.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            {
                field.SetValue(push, null);
            }
            // Static push hand-off values that the Offers and News tabs read; tests set them to
            // act out an opened push.
            HomeViewModel.strTitle = string.Empty;
            HomeViewModel.OffersId = null;
            // Each list is cleared under a lock on the list itself, the same lock HasToast takes
            // to read Toasts.
            foreach (var list in new List<List<string>> { Phone.Toasts, Phone.Alerts, Phone.Analytics, Phone.OpenedUris })
            {
                lock (list)
                {
                    list.Clear();
                }
            }
        }

        /// <summary>Logs in through LoginPage's own entries and button and waits for HomePage.</summary>
        public static HomePage LogIn(string email = DemoEmail, string password = DemoPassword)
        {
            // Throws InvalidCastException if the shown page is not LoginPage, as after a start
            // with a saved login.
            var login = (LoginPage)Phone.ShownPage();
            login.FindByName<Entry>("_Username").Text = email;
            login.FindByName<Entry>("_Password").Text = password;
            // The first ImageButton found on the login page is taken as the login button.
            Click(Descendant<priroVel.Forms.Controls.ImageButton>(login));
            // HomePage is a tabbed page, so the shown page may be one of its children rather than
            // HomePage itself.
            WaitUntil(() => Phone.ShownPage() is HomePage || Phone.ShownPage().Parent is HomePage);
            return (HomePage)App.Root.RootPage;
        }

        public static T Descendant<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            // Returns the first match in Descendants order, or null when nothing matches.
            return root.Descendants().OfType<T>().FirstOrDefault(e => match == null || match(e));
        }

        public static IEnumerable<T> All<T>(Element root) where T : Element
        {
            return root.Descendants().OfType<T>();
        }

        public static void Tap(View view)
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            {
                tap.SendTapped(view);
            }
        }

        /// <summary>
        /// Goes through IButtonController so Clicked and the button's command fire as they would
        /// for a real press.
        /// </summary>
        public static void Click(Button button)
        {
            ((IButtonController)button).SendClicked();
        }

        public static bool HasToast(string text)
        {
            lock (Phone.Toasts)
            {
                return Phone.Toasts.Contains(text);
            }
        }

        public static void WaitUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            // PumpUntil returns false when the time ran out, and this turns that into a
            // TimeoutException that names the limit.
            if (!Phone.PumpUntil(condition, timeoutMs))
            {
                throw new TimeoutException("condition not met in " + timeoutMs + " ms");
            }
        }

        /// <summary>Lets the app finish what it posted to the main thread for a while.</summary>
        public static void Settle(int ms = 300)
        {
            // The condition is never true, so this always pumps for the full time.
            Phone.PumpUntil(() => false, ms);
        }

        public static string Get(string path)
        {
            using var client = new HttpClient();
            // Blocks on the result; GetStringAsync throws on a non-success status, so a failed
            // request fails the calling test.
            return client.GetStringAsync(ApiBase + path).Result;
        }
    }
}
