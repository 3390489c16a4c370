/*
 * Startup and login tests use Start's arguments to set the network state and any saved
 * credentials, then inspect the page the app shows. Without saved credentials the app shows a
 * login page in a CustomNavigationPage. Offline it shows a network error page, and with saved
 * credentials it logs in again and shows the home page. Login tests check the saved settings after
 * a good login. They also check that a bad one keeps the same page and saves no user name.
 */
using System.Linq;
using StandInPhone;
using priroVel.Forms.Pages;
using Xamarin.Forms;
using Xunit;
using static PelvoRio.Tests.Harness;

namespace PelvoRio.Tests
{
    public class StartAndLoginTests
    {
        [Fact]
        public void StartWithoutSavedLoginShowsLoginPageInCustomNavigationPage()
        {
            var app = Start();
            Assert.IsType<CustomNavigationPage>(app.MainPage);
            Assert.IsType<LoginPage>(((NavigationPage)app.MainPage).CurrentPage);
            // Both analytics entries must be recorded during startup.
            Assert.Contains("facebook analytics configured", Phone.Analytics);
            Assert.Contains("version checked", Phone.Analytics);
        }

        [Fact]
        public void StartOfflineShowsNetworkErrorPage()
        {
            var app = Start(online: false);
            Assert.IsType<NetworkErrorPage>(app.MainPage);
        }

        [Fact]
        public void StartWithSavedLoginLogsInAgainAndShowsHomePage()
        {
            var app = Start(savedEmail: DemoEmail, savedPassword: DemoPassword);
            var home = Assert.IsType<HomePage>(((NavigationPage)app.MainPage).CurrentPage);
            // The saved demo account is user 1, and the home page opens on the pump locator tab.
            Assert.Equal(1, ViewModelLocator.UserDetailsVM.CurrentUser.ID);
            Assert.IsType<PumplocatorPage>(home.CurrentPage);
        }

        [Fact]
        public void GoodLoginSavesCredentialsAndShowsHomePage()
        {
            Start();
            var home = LogIn();
            Assert.True(ViewModelLocator.UserDetailsVM.CurrentUser.IsLoggedin);
            Assert.Equal(DemoEmail, PelvoRioSettings.SavedUserName);
            Assert.Equal(DemoPassword, PelvoRioSettings.SavedPassword);
            // These five tabs are the ones the settings tests reach by index.
            Assert.Equal(5, home.Children.Count);
        }

        [Theory]
        [InlineData(DemoEmail, "wrong-password")]
        [InlineData(DemoEmail, "")]
        public void BadLoginShowsTheErrorAndStays(string email, string password)
        {
            Start();
            var login = (LoginPage)Phone.ShownPage();
            login.FindByName<Entry>("_Username").Text = email;
            login.FindByName<Entry>("_Password").Text = password;
            Click(Descendant<priroVel.Forms.Controls.ImageButton>(login));
            // The error label already exists before it becomes visible. Because the login reply
            // arrives asynchronously, the test polls for its visibility, matching the text as the
            // page spells it.
            var error = Descendant<Label>(login, label => label.Text == "Invaild Username or Password");
            WaitUntil(() => error.IsVisible);
            Assert.Same(login, Phone.ShownPage());
            // With both a wrong password and an empty one, a failed login leaves the saved user
            // name empty.
            Assert.Equal(string.Empty, PelvoRioSettings.SavedUserName);
        }
    }
}
