using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Plugin.FirebasePushNotification;
using StandInPhone;
using Xamarin.Forms;
using Xunit;
using static PelvoRio.Tests.Harness;

namespace PelvoRio.Tests
{
    public class HomeTests
    {
        /// <summary>Registers a new account on the API stand-in, so what a test changes stays its own.</summary>
        static string NewUser()
        {
            // A GUID in the address makes each account unique; the test fails here if registration
            // is refused.
            var email = "home-" + Guid.NewGuid().ToString("N") + "@pelvorio.test";
            using var client = new HttpClient();
            var body = new StringContent("{\"Email\":\"" + email + "\",\"Password\":\"" + DemoPassword + "\",\"FirstName\":\"Home\"}", System.Text.Encoding.UTF8, "application/json");
            Assert.True(client.PostAsync(ApiBase + "api/Users/Register", body).Result.IsSuccessStatusCode);
            return email;
        }

        /// <summary>The user's notifications as the server holds them: id, read flag, title.</summary>
        static List<(int Id, bool Read, string Title)> ServerNotifications(int user)
        {
            // Reads the server's list for the user and turns each entry into a tuple; a missing
            // property throws and fails the test.
            using var json = JsonDocument.Parse(Get("api/Notifications/ByUser?userId=" + user));
            return json.RootElement.EnumerateArray().Select(n => (n.GetProperty("NotificationId").GetInt32(), n.GetProperty("IsNotificationRead").GetBoolean(), n.GetProperty("Notification").GetProperty("Title").GetString())).ToList();
        }

        /// <summary>
        /// Fires the toolbar item with exactly this text as a tap would; Single throws if no item
        /// or several items match.
        /// </summary>
        static void Toolbar(HomePage home, string name)
        {
            ((IMenuItemController)home.ToolbarItems.Single(i => i.Text == name)).Activate();
        }

        [Fact]
        public void TabsAndTilesSwitchPagesAndTheTitleTapReturnsHome()
        {
            Start();
            var home = LogIn();
            Assert.Equal(new[] { typeof(PumplocatorPage), typeof(OffersPage), typeof(NewsPage), typeof(ProfileSettingsPage), typeof(ContactUsPage) }, home.Children.Select(c => c.GetType()));
            var pumps = (PumplocatorPage)home.Children[0];
            // Each tile is paired with the index of the tab it must open. CurrentPage is reset to
            // the locator each time because the previous tile moved away from it.
            foreach (var (tile, index) in new[] { ("Offers", 1), ("News", 2), ("Settings", 3), ("Contacts", 4) })
            {
                home.CurrentPage = pumps;
                Click(Descendant<Button>(pumps, b => b.Text == tile));
                Settle();
                Assert.Same(home.Children[index], home.CurrentPage);
            }
            // A tap on the navigation title brings the locator tab back and records a
            // HomeButtonClicked analytics event.
            App.Root.InvokeTapOnTitle();
            WaitUntil(() => home.CurrentPage == pumps);
            Assert.Contains("HomeButtonClicked", Phone.Analytics);
        }

        [Fact]
        public void NotificationsLoadNewestFirstAndReadAndDeleteReachTheServer()
        {
            Start();
            var home = LogIn(NewUser());
            var user = ViewModelLocator.UserDetailsVM.CurrentUser.ID;
            Toolbar(home, "Notification");
            WaitUntil(() => Phone.ShownPage() is NotificationPage);
            var popup = (NotificationPage)Phone.ShownPage();
            var vm = (NotificationViewModel)popup.BindingContext;
            // The new user starts with three notifications, all unread, and the titles show they
            // arrive newest first; the badge matches the unread count.
            WaitUntil(() => vm.NotificationList.Count == 3);
            Assert.Equal(new[] { "New truckstop opens at Wolvey", "2p off per litre on diesel", "Welcome to PelvoRio" }, vm.NotificationList.Select(n => n.Notification.Title));
            Assert.Equal(3, vm.UnreadNotificationCount);
            Assert.Equal(3, PelvoRio.CrossBadge.CrossBadge.Current.Count);

            var list = popup.FindByName<ListView>("lstNotifications");
            var opened = vm.NotificationList[1];
            // Selecting the middle row opens its detail page, and the unread count falls from 3 to
            // 2 in the view model and on the server alike.
            list.SelectedItem = opened;
            WaitUntil(() => Phone.ShownPage() is NotificationDetailPage);
            Assert.Equal(2, vm.UnreadNotificationCount);
            Assert.True(ServerNotifications(user).Single(n => n.Id == opened.NotificationId).Read);

            // Taps the detail page's tappable image, which must lead back to the list.
            Tap(Descendant<Image>(Phone.ShownPage(), i => i.GestureRecognizers.Count > 0));
            WaitUntil(() => Phone.ShownPage() is NotificationPage);
            var cell = (ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[0];
            // After this tap on the first row's image, the list is down to one entry and the badge
            // to one unread.
            Tap(Descendant<Image>(cell.View, i => i.GestureRecognizers.Count > 0));
            WaitUntil(() => vm.NotificationList.Count == 1);
            Assert.Equal(1, PelvoRio.CrossBadge.CrossBadge.Current.Count);
            Click(Descendant<Button>(popup, b => b.Text == "Mark All Read"));
            WaitUntil(() => vm.UnreadNotificationCount == 0);
            // After Mark All Read, the server holds only the oldest notification, now read.
            Assert.Equal(new[] { (vm.NotificationList[0].NotificationId, true, "Welcome to PelvoRio") }, ServerNotifications(user));
        }

        [Fact]
        public void TheTokenReachesTheServerAndAnOpenedOffersPushShowsThatOffer()
        {
            // Taken before Start because the plugin instance lives across tests and its token is
            // needed before login.
            var push = CrossFirebasePushNotification.Current;
            Start();
            using (var client = new HttpClient())
            {
                // The outcome is ignored here, since GetAsync does not throw on an error status.
                client.GetAsync(ApiBase + "api/Fcm/Unregister?token=" + push.Token).Wait();
            }
            var home = LogIn(NewUser());
            Assert.Contains("general", push.Topics);
            // Unlike the call above, Get throws on an error status, so this fails the test if the
            // server rejects the request.
            Get("api/Fcm/Unregister?token=" + push.Token);
            var user = ViewModelLocator.UserDetailsVM.CurrentUser.ID;
            var offerNotice = ServerNotifications(user).Single(n => n.Title.StartsWith("2p off"));

            // Acts out tapping an Offers push that carries offer 102 and the id of the user's
            // offer notice. The app must switch to the Offers tab, select that offer and mark the
            // notice read on the server.
            push.RaiseNotificationOpened(new Dictionary<string, object> { ["key_1"] = "Offers", ["key_2"] = "102", ["NotificationId"] = offerNotice.Id.ToString() });
            var offers = (OffersPage)home.Children[1];
            WaitUntil(() => home.CurrentPage == offers && ((OffersViewModel)offers.BindingContext).SelectedOffer?.ID == 102);
            WaitUntil(() => ServerNotifications(user).Single(n => n.Id == offerNotice.Id).Read);

            // A myrecovery push must open the outside app's URI and leave the locator tab shown.
            push.RaiseNotificationOpened(new Dictionary<string, object> { ["key_1"] = "myrecovery", ["NotificationId"] = "40000" });
            WaitUntil(() => Phone.OpenedUris.Contains("MyRecovery.Expert://"));
            Assert.Same(home.Children[0], home.CurrentPage);
        }
    }
}
