/*
 * Settings and contact tests drive the logged-in home page's tabs through its controls. Each
 * settings test registers a user of its own over HTTP and logs in. It then opens the tab at index
 * 3 and taps a section label, and OpenSettings returns both the page and its view model. The tests
 * type into entries, click buttons, and check both the toasts and the profile that Profile reads
 * back from the API. The contact test logs in with the default account on the tab at index 4. It
 * toggles Phone.Online to see one failed post and one successful post.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using StandInPhone;
using Xamarin.Forms;
using Xunit;
using static PelvoRio.Tests.Harness;
using ImageButton = priroVel.Forms.Controls.ImageButton;

namespace PelvoRio.Tests
{
    public class SettingsTests
    {
        /// <summary>Registers a new account with a full profile and one card, so what a test changes stays its own.</summary>
        static string NewUser()
        {
            var email = "settings-" + Guid.NewGuid().ToString("N") + "@pelvorio.test";
            using var client = new HttpClient();
            // The registered profile holds one card, of type 1 with number "111". The card test
            // builds on this when it expects types "1,2" and numbers "111","222" after adding a
            // card.
            var body = new StringContent("{\"Email\":\"" + email + "\",\"Password\":\"" + DemoPassword + "\",\"Title\":\"Mr.\",\"FirstName\":\"Set\",\"LastName\":\"Tings\",\"Gender\":\"Male\","
                + "\"Company\":\"Acme\",\"Phone\":\"07700900456\",\"HaveFuelCard\":true,\"UsersFuelCardDetails\":[{\"CardType\":1,\"CardNumber\":\"111\"}]}", System.Text.Encoding.UTF8, "application/json");
            // Failing here stops a test from going on with an account the server never created.
            Assert.True(client.PostAsync(ApiBase + "api/Users/Register", body).Result.IsSuccessStatusCode);
            return email;
        }

        static JsonElement Profile()
        {
            // The read uses the ID of the logged-in CurrentUser, so it only makes sense after
            // LogIn.
            return JsonDocument.Parse(Get("api/Users/GetProfile?id=" + ViewModelLocator.UserDetailsVM.CurrentUser.ID)).RootElement;
        }

        /// <summary>Logs a new user in, opens the settings tab and taps the given part of it.</summary>
        static (ProfileSettingsPage Page, ProfileSettingViewModel ViewModel) OpenSettings(string part)
        {
            Start();
            var home = LogIn(NewUser());
            // Index 3 is the settings tab among the five children that the login test counts.
            var page = (ProfileSettingsPage)home.Children[3];
            home.CurrentPage = page;
            var viewModel = (ProfileSettingViewModel)page.BindingContext;
            // Titles and the card type lists load asynchronously. The wait makes sure the section
            // is tapped only after both have been filled.
            WaitUntil(() => viewModel.SelectedTitle != null && viewModel.User.UsersFuelCardDetails.All(c => c.FuelList != null));
            Tap(Descendant<Label>(page, l => l.Text == part));
            return (page, viewModel);
        }

        [Fact]
        public void AProfileUpdateReachesTheServer()
        {
            var (page, viewModel) = OpenSettings("My Profile");
            var view = Descendant<ProfileView>(page);
            Assert.True(view.IsVisible);
            Assert.Equal(new[] { "Mr.", "Mrs.", "Ms.", "Miss.", "Dr." }, viewModel.Titles.Select(t => t.Text));
            view.FindByName<Entry>("company").Text = "New Co";
            Click(Descendant<ImageButton>(view, b => b.Text == "update"));
            Assert.Contains("Updated Successfully", Phone.Toasts);
            var profile = Profile();
            // The tuple check confirms that the changed company was saved and that the title and
            // gender set at registration were kept.
            Assert.Equal(("New Co", "Mr.", "Male"), (profile.GetProperty("Company").GetString(), profile.GetProperty("Title").GetString(), profile.GetProperty("Gender").GetString()));

            // A phone number containing letters fails validation, so the same click now gives the
            // mandatory-fields toast.
            view.FindByName<Entry>("phoneNumber").Text = "12ab";
            Click(Descendant<ImageButton>(view, b => b.Text == "update"));
            Assert.Contains("Please enter valid mandatory fields", Phone.Toasts);

            Tap(Descendant<Label>(view, l => l.Text == "Privacy & Cookies Policy"));
            // Tapping the policy link must open exactly one URI.
            Assert.Equal(new[] { "http://www.provider.example/docs/privacy.pdf" }, Phone.OpenedUris);
        }

        [Fact]
        public void ACardAddedIsSavedWithTheServersCardTypes()
        {
            var (page, _) = OpenSettings("Card Details");
            var view = Descendant<CardDetailsView>(page);
            Assert.True(view.IsVisible);
            Click(Descendant<ImageButton>(view, b => b.Text == "add new card"));
            var list = view.FindByName<ListView>("listView");
            // Index 0 holds the card from registration, so index 1 is the row just added.
            var row = (ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[1];
            var picker = Descendant<Picker>(row.View);
            // The picker's items arrive from the server later, so the test waits for all six card
            // types.
            WaitUntil(() => picker.Items.Count == 6);
            Assert.Equal("MotorPlus", picker.Items.Last());
            Descendant<Entry>(row.View).Text = "222";
            picker.SelectedIndex = 2;
            Click(Descendant<ImageButton>(view, b => b.Text == "Update"));
            Assert.Contains("Updated Successfully", Phone.Toasts);
            var profile = Profile();
            // CardTypes comes back as one comma-joined string: the registered card's type first,
            // then the new one.
            Assert.Equal("1,2", profile.GetProperty("CardTypes").GetString());
            Assert.Equal(new[] { "111", "222" }, profile.GetProperty("UsersFuelCardDetails").EnumerateArray().Select(c => c.GetProperty("CardNumber").GetString()));
        }

        [Fact]
        public void AWrongCurrentPasswordIsRefusedAndARightOneChangesIt()
        {
            var (page, viewModel) = OpenSettings("Change Password");
            var view = Descendant<ChangePasswordView>(page);
            Assert.True(view.IsVisible);
            Assert.True(viewModel.UpdatePasswordCommand.CanExecute(null));
            var email = viewModel.User.Email;
            // Fill enters the given current password and the same new password twice, then saves.
            void Fill(string current)
            {
                view.FindByName<Entry>("originalPass").Text = current;
                view.FindByName<Entry>("newPass").Text = "NewPass9";
                view.FindByName<Entry>("confirmPass").Text = "NewPass9";
                Click(Descendant<ImageButton>(view, b => b.Text == "save"));
            }

            Fill("NotMine1");
            Assert.Contains(Phone.Alerts, a => a.StartsWith("Wrong Password"));
            // A refused change clears all three password entries.
            Assert.Equal(new[] { "", "", "" }, new[] { "originalPass", "newPass", "confirmPass" }.Select(n => view.FindByName<Entry>(n).Text));
            Fill(DemoPassword);
            Assert.Contains("Updated succesfully", Phone.Toasts);
            // A successful change also stores the new password in the app's settings.
            Assert.Equal("NewPass9", PelvoRioSettings.SavedPassword);

            // Restarting and logging in with the new password shows that the server applied the
            // change.
            Start();
            LogIn(email, "NewPass9");
            Assert.Equal(email, ViewModelLocator.UserDetailsVM.CurrentUser.Email);
        }

        [Fact]
        public void EachContactFormIsPostedToItsOwnEndpointAndAnEmptyOneIsRefused()
        {
            Start();
            var home = LogIn();
            var page = (ContactUsPage)home.Children[4];
            home.CurrentPage = page;
            var viewModel = (ContactUsViewModel)page.BindingContext;
            var report = Descendant<ReportAppIssue>(page);
            var enquiry = Descendant<EnquiryAboutFuelCard>(page);
            Click(Descendant<Button>(report, b => b.Text == "submit"));
            // Submitting the empty report form leaves exactly this one toast.
            Assert.Equal(new[] { "Please enter mandatory fields" }, Phone.Toasts);

            report.FindByName<Entry>("fname").Text = "Ann";
            report.FindByName<Entry>("email").Text = "ann@example.test";
            report.FindByName<Entry>("phoneNumber").Text = "07700900789";
            report.FindByName<Editor>("details").Text = "The map is blank";
            Assert.True(viewModel.SubmitBtnCommand.CanExecute(null));
            // While offline the post fails and the issue detail that was typed stays in the view
            // model. After the successful post the detail is cleared.
            Phone.Online = false;
            Click(Descendant<Button>(report, b => b.Text == "submit"));
            Assert.Equal("Failed to report an issue", Phone.Toasts.Last());
            Assert.Equal("The map is blank", viewModel.ReportIssueInfo.IssueDetail);
            Phone.Online = true;
            Click(Descendant<Button>(report, b => b.Text == "submit"));
            Assert.Equal("Issue is reported. We will contact you very soon!", Phone.Toasts.Last());
            Assert.Equal("", viewModel.ReportIssueInfo.IssueDetail);

            // Segment 1 switches the visible form from the issue report to the fuel card enquiry.
            Descendant<priroVel.Forms.Controls.SegmentControl>(page).SelectedSegment = 1;
            Assert.True(enquiry.IsVisible && !report.IsVisible);
            // These six entries are looked up by their names exactly as they are spelled.
            foreach (var (name, text) in new[] { ("fname", "Bob"), ("jobtitle", "Buyer"), ("company", "Acme"), ("email", "bob@example.test"), ("phoneNumber", "07700900790"), ("postcCode", "CV7 9LF") })
            {
                enquiry.FindByName<Entry>(name).Text = text;
            }
            Click(Descendant<Button>(enquiry, b => b.Text == "submit"));
            Assert.Equal("Your message has been successfully sent. We will contact you very soon!", Phone.Toasts.Last());
            // A successful enquiry resets the stored name to empty.
            Assert.Equal("", viewModel.EnquiryFuelcardInfo.Name);
        }
    }
}
