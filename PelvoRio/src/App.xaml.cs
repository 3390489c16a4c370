/*
 * Chooses and swaps the application's root page and offers static navigation helpers over it. At
 * startup it checks network connectivity once: without a connection it shows an error page,
 * otherwise it builds a navigation root holding the home or login page, depending on whether the
 * current user is logged in. Two messaging subscriptions let any code later replace the root with
 * a fresh login or home page. The static Current field always holds the page last made MainPage,
 * and the push and pop helpers work on that page's navigation stack.
 */
using PelvoRio.Interface;
using System.Security.Cryptography;
using priroVel.Forms.Network;
using priroVel.Forms.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TK.CustomMap.Api;
using TK.CustomMap.Api.Google;
using TK.CustomMap;
using TK.CustomMap.Models;
using TK.CustomMap.Overlays;
using Acr.UserDialogs;
using System;


namespace PelvoRio
{
    public partial class App : Application
    {
        public static int ScreenWidth;
        public static int ScreenHeight;

        public static PelvoRioAPI PelvoRioAPI;

        /// <summary>
        /// Message names shared with senders; a sender must use the same string and the sender type
        /// object for the subscription below to receive it.
        /// </summary>
        public static string EVENT_LAUNCH_LOGIN_PAGE = "EVENT_LAUNCH_LOGIN_PAGE";
        public static string EVENT_LAUNCH_MAIN_PAGE = "EVENT_LAUNCH_MAIN_PAGE";

        /// <summary>
        /// Current shadows the inherited static Application.Current, so inside this class it refers
        /// to the shown page rather than to the running application.
        /// </summary>
        private static Page _Current;
        public static Page Current
        {
           get{ return _Current; }
           set
           { _Current = value; }
        }

        private static ResourceDictionary _AppResources;
        public static ResourceDictionary AppResources
        {
            get { return _AppResources; }
            set { _AppResources = value; }
        }

        public static priroVel.Forms.Pages.CustomNavigationPage Root
        {
            get;
            set;
        }
        public App()
		{
            InitializeComponent();

            // Taken after InitializeComponent so the XAML-defined resources are already loaded;
            // each new root page gets this same dictionary.
            AppResources = this.Resources;
            PelvoRioAPI = new PelvoRioAPI();
            GmsDirection.Init("YOUR_GOOGLE_MAPS_API_KEY");

            // Connectivity is checked only here, so the error page stays until the app is
            // restarted or a message below replaces the root.
            networkConnection = DependencyService.Get<INetworkConnection>().CheckNetworkConnection();
            if (!networkConnection)
            {
                Current = new NetworkErrorPage();
                Current.Resources = Resources;
                MainPage = Current;
            }
            else
            {
                LoadMainPage();
            }


            // Subscribed after the first page is set, so either message rebuilds Root from scratch
            // and discards the current navigation stack.
            MessagingCenter.Subscribe<object>(this, EVENT_LAUNCH_LOGIN_PAGE, SetLoginPageAsRootPage);
            MessagingCenter.Subscribe<object>(this, EVENT_LAUNCH_MAIN_PAGE, SetMainPageAsRootPage);

        }

        private bool networkConnection = true;
        public async void LoadMainPage()
        {
            try
            {

                Page currentPage;
                // A logged-in user starts on HomePage, otherwise on LoginPage; both are wrapped in
                // the same styled navigation page.
                if (ViewModelLocator.UserDetailsVM.CurrentUser.IsLoggedin)
                    currentPage = new HomePage();
                else
                    currentPage = new LoginPage();

                Root = new CustomNavigationPage(currentPage)
                {
                    BarBackgroundColor = Color.White,
                    BarTextColor = Color.Gray,
                    ShowAppIcon = true,
                    Icon = "PelvoRio.png",
                    Title = "pelvorio",
                    ShowSubTitle = false
                };

            }
            catch (Exception e)
            {

            }

            Current = Root;
            Current.Resources = this.Resources;
            MainPage = Current;

            // Runs after MainPage is set, so any version prompt appears over the page already
            // shown.
            DependencyService.Get<ICompareVersion>().CompareVersionRedo();

        }

        private void SetLoginPageAsRootPage(object sender)
        {
            try
            {
                Root = new CustomNavigationPage(new LoginPage())
                {
                    BarBackgroundColor = Color.White,
                    BarTextColor = Color.Gray,
                    ShowAppIcon = true,
                    Icon = "PelvoRio.png",
                    Title = "pelvorio",
                    ShowSubTitle = false
                };

                // The new root replaces the shown one, as in LoadMainPage, so nothing is left
                // beneath it.
                Current = Root;
                Current.Resources = this.Resources;
                MainPage = Current;
            }
            catch (Exception e)
            {
            }

        }

        private void SetMainPageAsRootPage(object sender)
        {

            Root = new CustomNavigationPage(new HomePage())
            {
                BarBackgroundColor = Color.White,
                BarTextColor = Color.Gray,
                ShowAppIcon = true,
                Icon = "PelvoRio.png",
                Title = "pelvorio",
                ShowSubTitle = false
            };

            Current = Root;
            Current.Resources = this.Resources;
            MainPage = Current;
        }

        /// <summary>
        /// Being async void, callers cannot await the push or observe its exceptions; the modal
        /// helpers below return tasks and can be awaited.
        /// </summary>
        public static async void PushAsync(Page page)
        {
            await Current.Navigation.PushAsync(page);
        }

        public static async void PopAsync()
        {
            await Current.Navigation.PopAsync();
        }

        public static async System.Threading.Tasks.Task PushModalAsync(Page page, bool animated = false)
        {
            await Current.Navigation.PushModalAsync(page, animated);
        }

        public static async System.Threading.Tasks.Task<Page> PopModalAsync(bool animate = false)
        {

            // Returns the removed modal page to the caller.
            return await Current.Navigation.PopModalAsync(animate);

        }

        /// <summary>
        /// Analytics is configured on both start and resume, so it is set up again each time the
        /// app returns to the foreground.
        /// </summary>
        protected override void OnStart()
        {
            IFacebookConfiguration fb = DependencyService.Get<IFacebookConfiguration>();
            fb.ConfigureFacebookAnalytics();
        }

        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            IFacebookConfiguration fb = DependencyService.Get<IFacebookConfiguration>();
            fb.ConfigureFacebookAnalytics();
        }
	}
}
