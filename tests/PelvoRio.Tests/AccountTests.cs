/*
 * Drives the app's account flows from the login page through the Harness helpers and the
 * StandInPhone: password reminder, logout, and the three-step registration of profile, fuel cards
 * and terms. Each test starts the app, acts by tapping, clicking or setting controls, and then
 * waits for or asserts on toasts, alerts, the shown page and the state of
 * ViewModelLocator.UserDetailsVM. The registration tests share OpenRegistration and FillProfile.
 * The logout test also asks the server directly whether the push token is still registered, and
 * the fuel-card test logs in again to read the saved card back.
 */
using System;
using System.Linq;
using StandInPhone;
using priroVel.Forms.Controls;
using ImageButton = priroVel.Forms.Controls.ImageButton;
using Xamarin.Forms;
using Xunit;
using static PelvoRio.Tests.Harness;

namespace PelvoRio.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// One case per outcome: the demo address is a known account, and the other address is not,
        /// so each case expects a different toast.
        /// </summary>
        [Theory]
        [InlineData(DemoEmail, "Your Password has been emailed to your address.")]
        [InlineData("nobody@pelvorio.test", "Email address not recognised")]
        public void ForgotPasswordToastsWhetherTheEmailIsKnown(string email, string toast)
        {
            Start();
            Tap(((LoginPage)Phone.ShownPage()).FindByName<Label>("forgotPassword"));
            // The change to ForgotPassword is waited for rather than asserted straight after the
            // tap.
            WaitUntil(() => Phone.ShownPage() is ForgotPassword);
            var page = Phone.ShownPage();
            Descendant<Entry>(page).Text = email;
            Click(Descendant<Button>(page, b => b.Text == "Submit"));
            WaitUntil(() => HasToast(toast));
        }

        /// <summary>
        /// Runs with both answers to the logout confirmation: yes must clear the login state and
        /// the token, and no must leave both in place.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LogoutAsksAndOnYesForgetsTheUserAndTheToken(bool answer)
        {
            Start();
            var home = LogIn();
            // The token is read before logging out so that it can be checked against the server
            // afterwards.
            var token = Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.Token;
            // The answer is set before the menu item is activated, because the alert is answered
            // when it is raised.
            Phone.AlertAnswer = answer;
            ((IMenuItemController)home.ToolbarItems.Single(i => i.Text == "Logout")).Activate();
            WaitUntil(() => Phone.Alerts.Any(a => a.Contains("Do you really want to logout?")));
            // Settle runs after the alert has appeared, so the work that follows the answer has
            // finished before the asserts.
            Settle();
            Assert.Equal(answer, Phone.ShownPage() is LoginPage);
            Assert.Equal(answer ? string.Empty : DemoEmail, PelvoRioSettings.SavedUserName);
            Assert.Equal(!answer, ViewModelLocator.UserDetailsVM.CurrentUser.IsLoggedin);
            // Unregistering again is refused only when the logout already removed the token.
            Assert.Equal(answer, UnregisterStatus(token) == System.Net.HttpStatusCode.NotFound);
            // Nothing is left beneath the shown root: a quick double back leaves the app.
            Settle(400);
            // With yes the login page is the root, and with no it is the home page, so in both
            // cases two quick presses must leave the app exactly once.
            Phone.Back();
            Phone.Back();
            Assert.Equal(1, Phone.AppLeft);
        }

        [Fact]
        public void RegisterWithAFuelCardLogsInAndTheServerKeepsTheCard()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each run registers an email
            // that the server cannot know yet.
            var email = "new-" + Guid.NewGuid().ToString("N") + "@pelvorio.test";
            var (register, profile) = OpenRegistration();
            FillProfile(profile, email, email, "secret1", "secret1");
            Click(Descendant<ImageButton>(profile));
            var vm = ViewModelLocator.UserDetailsVM;
            // Submitting a valid profile moves the registration on to the fuel-card step.
            Assert.True(vm.ShowCreditView);

            var cards = register.FindByName<CardDetailsReg>("cardDetails");
            // The first child of the yes/no group is the yes option, as HaveFuelCard turning true
            // shows.
            Tap(cards.FindByName<BindableRadioGroup>("yesnogroup").Children[0]);
            Assert.True(vm.NewUser.HaveFuelCard);
            // The first row of the card list is reached through its templated cells, because its
            // controls have no names of their own.
            var row = ((ViewCell)((ITemplatedItemsView<Cell>)cards.FindByName<ListView>("listView")).TemplatedItems[0]).View;
            var picker = Descendant<Picker>(row);
            // The picker fills asynchronously. Index 2 must be "DieselPass", and choosing it must
            // come back from the server as CardType 2.
            WaitUntil(() => picker.Items.Count > 0);
            Assert.Equal("DieselPass", picker.Items[2]);
            picker.SelectedIndex = 2;
            Descendant<Entry>(row).Text = "7002000011112222";
            Click(Descendant<ImageButton>(cards, b => b.Text == "save and continue"));
            Assert.True(vm.ShowTermsCondView);

            Click(Descendant<ImageButton>(register.FindByName<TermsAndCondition>("termAndCond")));
            // After registration the shown page is either the HomePage itself or a tab whose
            // parent is the HomePage.
            WaitUntil(() => Phone.ShownPage() is HomePage || Phone.ShownPage().Parent is HomePage);
            Assert.True(HasToast("Registered Successfully"));
            Assert.Equal(email, vm.CurrentUser.Email);

            // A fresh start and a login with the new account show that the card was kept by the
            // server; Single also requires that exactly one card was stored.
            Start();
            LogIn(email, "secret1");
            var card = ViewModelLocator.UserDetailsVM.CurrentUser.UsersFuelCardDetails.Single();
            Assert.Equal(2, card.CardType);
            Assert.Equal("7002000011112222", card.CardNumber);
        }

        [Fact]
        public void RegisterRefusesAKnownEmail()
        {
            // DemoEmail already belongs to an account, so the profile step must be refused with a
            // toast and remain on the profile view.
            var (_, profile) = OpenRegistration();
            FillProfile(profile, DemoEmail, DemoEmail, "secret1", "secret1");
            Click(Descendant<ImageButton>(profile));
            Assert.True(HasToast("Email already registered, use different email to register"));
            Assert.True(ViewModelLocator.UserDetailsVM.ShowProfileView);
        }

        /// <summary>
        /// The first case has a malformed email that matches its confirmation; the second has a
        /// valid email with a confirmation password that does not match. Both must be blocked with
        /// the same toast.
        /// </summary>
        [Theory]
        [InlineData("not-an-email", "not-an-email", "secret1")]
        [InlineData("fresh@pelvorio.test", "fresh@pelvorio.test", "secret2")]
        public void RegisterBlocksTheProfileStepOnABadEmailOrConfirmPassword(string email, string confirmEmail, string confirmPassword)
        {
            var (_, profile) = OpenRegistration();
            FillProfile(profile, email, confirmEmail, "secret1", confirmPassword);
            Click(Descendant<ImageButton>(profile));
            Assert.True(HasToast("Please enter valid mandatory fields"));
            Assert.False(ViewModelLocator.UserDetailsVM.ShowCreditView);
        }

        static (RegesterPage, ProfileDetailsReg) OpenRegistration()
        {
            Start();
            Tap(((LoginPage)Phone.ShownPage()).FindByName<Label>("newUser"));
            WaitUntil(() => Phone.ShownPage() is RegesterPage);
            var register = (RegesterPage)Phone.ShownPage();
            return (register, register.FindByName<ProfileDetailsReg>("profile"));
        }

        /// <summary>
        /// Fills every profile field with fixed values except the four under test. Passing each
        /// password separately from its confirmation lets a test make them differ.
        /// </summary>
        static void FillProfile(ProfileDetailsReg profile, string email, string confirmEmail, string password, string confirmPassword)
        {
            profile.FindByName<Picker>("titlePicker").SelectedIndex = 0;
            profile.FindByName<Entry>("fName").Text = "Nia";
            profile.FindByName<Entry>("lName").Text = "Tester";
            profile.FindByName<Entry>("email").Text = email;
            profile.FindByName<Entry>("confirmEmail").Text = confirmEmail;
            profile.FindByName<Entry>("password").Text = password;
            profile.FindByName<Entry>("confirmPass").Text = confirmPassword;
            profile.FindByName<Entry>("company").Text = "Nia Haulage";
            profile.FindByName<Entry>("phoneNumber").Text = "07700 900456";
        }

        static System.Net.HttpStatusCode UnregisterStatus(string token)
        {
            using var client = new System.Net.Http.HttpClient();
            // Blocks on .Result and returns only the status code; the test reads NotFound as "the
            // token is no longer registered".
            return client.GetAsync(ApiBase + "api/Fcm/Unregister?token=" + token).Result.StatusCode;
        }
    }
}
