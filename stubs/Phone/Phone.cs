// Stand-in for the phone that hosts the app: the platform's Init, the renderer's share of the page lifecycle,
// alert answers and the device state (PHONE_ONLINE, PHONE_GPS, PHONE_HOME).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PelvoRio;
using PelvoRio.Geolocator;
using PelvoRio.Interface;
using priroVel.Forms.Network;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StandInPhone
{
    public static class Phone
    {
        public static readonly List<string> Toasts = new List<string>();
        public static readonly List<string> Alerts = new List<string>();
        public static readonly List<string> Analytics = new List<string>();
        public static readonly List<string> OpenedUris = new List<string>();
        public static bool Online { get; set; } = true;
        /// <summary>The button pressed on the next alerts: true for accept, false for cancel.</summary>
        public static bool AlertAnswer { get; set; } = true;
        public static string ActionSheetAnswer { get; set; }
        public static string Home { get; private set; }
        public static bool Quiet { get; set; }
        public static int AppLeft { get; private set; }

        static readonly object subscriber = new object();
        internal static MainThread MainThread { get; private set; }

        /// <summary>Runs the work posted to the main thread until the condition holds; false on timeout.</summary>
        public static bool PumpUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (true)
            {
                MainThread.Pump();
                if (condition())
                {
                    return true;
                }
                if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    return false;
                }
                System.Threading.Thread.Sleep(10);
            }
        }

        public static void Init()
        {
            // Connectivity is not read from any network: any PHONE_ONLINE value but "0", unset
            // included, reads as online, and setting Online later changes it.
            Online = Environment.GetEnvironmentVariable("PHONE_ONLINE") != "0";
            AppLeft = 0;
            Home = Environment.GetEnvironmentVariable("PHONE_HOME");
            if (string.IsNullOrEmpty(Home))
            {
                Home = Path.Combine(Path.GetTempPath(), "pelvorio-phone");
            }
            Directory.CreateDirectory(Home);
            MainThread = new MainThread();
            System.Threading.SynchronizationContext.SetSynchronizationContext(MainThread);
            Gps = ParseGps(Environment.GetEnvironmentVariable("PHONE_GPS"));

            Device.PlatformServices = new PlatformServices();
            Device.Info = new DeviceInfoStandIn();
            typeof(Device).GetProperty(nameof(Device.Idiom)).SetValue(null, TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            var services = new Services();
            DependencyService.RegisterSingleton<INetworkConnection>(services);
            DependencyService.RegisterSingleton<priroVel.Forms.Pages.IToastText>(services);
            DependencyService.RegisterSingleton<IAnalytics>(services);
            DependencyService.RegisterSingleton<IFacebookConfiguration>(services);
            DependencyService.RegisterSingleton<ICompareVersion>(services);
            DependencyService.RegisterSingleton<IFileHelper>(services);
            DependencyService.RegisterSingleton<IAppHandler>(services);
            DependencyService.RegisterSingleton<IFetchLocation>(new FetchLocation());
            PelvoRioSettings.AppSettings = new FileSettings(Path.Combine(Home, "settings.json"));

            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) =>
            {
                // No dialog is shown: an alert with no accept button answers cancel (false), any
                // other answers AlertAnswer, and the chosen button's text is recorded.
                var answer = args.Accept == null ? false : AlertAnswer;
                Record(Alerts, "alert", args.Title + " | " + args.Message + " -> " + (answer ? args.Accept : args.Cancel));
                args.SetResult(answer);
            });
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) =>
            {
                // The action sheet answers ActionSheetAnswer, or its cancel text while that is
                // null, and the answer need not be one of the sheet's buttons.
                var answer = ActionSheetAnswer ?? args.Cancel;
                Record(Alerts, "actionsheet", args.Title + " -> " + answer);
                args.SetResult(answer);
            });
        }

        /// <summary>The GPS fix ("lat,lon" in PHONE_GPS); null means location is off.</summary>
        public static PelvoRio.Geolocator.Abstractions.Position Gps
        {
            get { return CrossGeolocator.Current.Fix; }
            set { CrossGeolocator.Current.Fix = value; }
        }

        static PelvoRio.Geolocator.Abstractions.Position ParseGps(string text)
        {
            // Only text with exactly one comma gives a fix, for example "-23.5,-46.6" gives
            // latitude -23.5 and longitude -46.6; unset or any other shape gives null, which
            // leaves location off.
            var parts = (text ?? "").Split(',');
            if (parts.Length != 2)
            {
                return null;
            }
            return new PelvoRio.Geolocator.Abstractions.Position
            {
                Latitude = double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture),
                Timestamp = DateTimeOffset.Now
            };
        }

        /// <summary>Does the host's part after <c>new App()</c>: shows MainPage and starts the app.</summary>
        public static void Start(Application app)
        {
            // The screen size is fixed at 360 by 640, the same as the scaled size
            // DeviceInfoStandIn reports, not measured from a device.
            App.ScreenWidth = 360;
            App.ScreenHeight = 640;
            app.DescendantAdded += (sender, e) => Attach(e.Element);
            foreach (var element in app.Descendants().ToList())
            {
                Attach(element);
            }
            app.PropertyChanging += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    app.MainPage?.SendDisappearing();
                }
            };
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage) && app.MainPage != null)
                {
                    Show(app.MainPage);
                }
            };
            app.ModalPushing += (sender, e) => TopPage(app)?.SendDisappearing();
            app.ModalPushed += (sender, e) => Show(e.Modal);
            app.ModalPopped += (sender, e) =>
            {
                e.Modal.SendDisappearing();
                TopPage(app)?.SendAppearing();
            };
            Rg.Plugins.Popup.Extensions.PopupNavigation.Pushed += page => Attach(page);
            app.MainPage?.SendAppearing();
            typeof(Application).GetMethod("SendStart", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(app, null);
        }

        /// <summary>What a renderer does for a page put on the screen, with all it holds and will hold.</summary>
        static void Show(Page page)
        {
            foreach (var element in new Element[] { page }.Concat(page.Descendants()).ToList())
            {
                Attach(element);
            }
            page.DescendantAdded -= OnDescendantAdded;
            page.DescendantAdded += OnDescendantAdded;
            page.SendAppearing();
        }

        static void Attach(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
            }
            if (element is ScrollView scroll)
            {
                scroll.ScrollToRequested -= OnScrollToRequested;
                scroll.ScrollToRequested += OnScrollToRequested;
            }
            if (element is NavigationPage navigation)
            {
                navigation.Pushed -= OnPushed;
                navigation.Pushed += OnPushed;
                navigation.Popped -= OnPopped;
                navigation.Popped += OnPopped;
            }
            if (element is MultiPage<Page> tabs)
            {
                tabs.PropertyChanging -= OnTabChanging;
                tabs.PropertyChanging += OnTabChanging;
                tabs.PropertyChanged -= OnTabChanged;
                tabs.PropertyChanged += OnTabChanged;
            }
        }

        /// <summary>What a scroll renderer does: moves to the asked position and reports the scroll finished.</summary>
        static void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
        {
            var scroll = (ScrollView)sender;
            // The view jumps straight to the position and reports the scroll finished at once,
            // whatever animation the request asked for.
            var point = e.Mode == ScrollToMode.Element ? scroll.GetScrollPositionForElement((VisualElement)e.Element, e.Position) : new Point(e.ScrollX, e.ScrollY);
            scroll.SetScrolledPosition(point.X, point.Y);
            scroll.SendScrollFinished();
        }

        static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            Attach(e.Element);
        }

        static void OnPushed(object sender, NavigationEventArgs e)
        {
            var stack = ((NavigationPage)sender).Navigation.NavigationStack;
            if (stack.Count > 1)
            {
                stack[stack.Count - 2].SendDisappearing();
            }
            e.Page.SendAppearing();
        }

        static void OnPopped(object sender, NavigationEventArgs e)
        {
            e.Page.SendDisappearing();
            ((NavigationPage)sender).CurrentPage?.SendAppearing();
        }

        static void OnTabChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == nameof(TabbedPage.CurrentPage))
            {
                ((MultiPage<Page>)sender).CurrentPage?.SendDisappearing();
            }
        }

        static void OnTabChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TabbedPage.CurrentPage))
            {
                ((MultiPage<Page>)sender).CurrentPage?.SendAppearing();
            }
        }

        /// <summary>The top of the modal stack, or MainPage.</summary>
        public static Page TopPage(Application app = null)
        {
            app = app ?? Application.Current;
            var modals = app.MainPage?.Navigation.ModalStack;
            return modals != null && modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
        }

        /// <summary>The page the user sees: a popup, or the innermost current page under the top page.</summary>
        public static Page ShownPage()
        {
            var popups = Rg.Plugins.Popup.Extensions.PopupNavigation.PopupStack;
            if (popups.Count > 0)
            {
                return popups[popups.Count - 1];
            }
            var page = TopPage();
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
            {
                page = container.CurrentPage;
            }
            return page;
        }

        /// <summary>The hardware back button: the shown popup closes, else the top page handles it or is left.</summary>
        public static void Back()
        {
            if (Rg.Plugins.Popup.Extensions.PopupNavigation.PopupStack.Count > 0)
            {
                Application.Current.MainPage.Navigation.PopPopupAsync();
                return;
            }
            var top = TopPage();
            if (top.SendBackButtonPressed())
            {
                return;
            }
            if (top.Navigation.ModalStack.Count > 0 || Application.Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                Application.Current.MainPage.Navigation.PopModalAsync();
            }
            else
            {
                // On Android this back press would close the app, but here the app keeps running:
                // the press is only counted in AppLeft and recorded.
                AppLeft++;
                Record(Alerts, "back", "the app is left");
            }
        }

        internal static void Record(List<string> list, string kind, string text)
        {
            lock (list)
            {
                list.Add(text);
            }
            if (!Quiet)
            {
                Console.WriteLine("[" + kind + "] " + text);
            }
        }
    }
}
