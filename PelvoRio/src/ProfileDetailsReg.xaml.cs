/*
 * Validates the profile step of a registration form, asks the server whether the email is already
 * registered, and then moves the shared user-details view model on to the credit view. The click
 * handler stops with a toast on any blank field, unselected title or failing validator, before any
 * network call is made.
 */
using PelvoRio.Interface;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PelvoRio
{
    /// <summary>
    /// Class to Implement profile Details logic
    /// </summary>
    public partial class ProfileDetailsReg : ContentView
    {
        /// <summary>
        /// Profile details constructor 
        /// </summary>
        public ProfileDetailsReg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handle for next button in profile
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void Handle_Clicked(object sender, EventArgs e)
        {
            // Every field and validator check runs before the server lookup, so an incomplete form
            // never reaches the network.
            if (String.IsNullOrWhiteSpace(fName.Text) || String.IsNullOrWhiteSpace(lName.Text) || String.IsNullOrWhiteSpace(company.Text)
                || String.IsNullOrWhiteSpace(password.Text)||String.IsNullOrWhiteSpace(phoneNumber.Text) || String.IsNullOrWhiteSpace(confirmPass.Text)
                || String.IsNullOrWhiteSpace(confirmEmail.Text) || titlePicker.SelectedIndex < 0 ||
                String.IsNullOrWhiteSpace(email.Text) || titlePicker.SelectedIndex < 0 || ! emailValidator.IsValid || ! phoneValidator.IsValid 
                || ! passwordValidator.IsValid || ! conformEmailValidator.IsValid || ! confirmPassValidator.IsValid)
            {
                DependencyService.Get<IToastText>().ShowToastText("Please enter valid mandatory fields", ToastLength.Long);
                return;
            }

            // The email is escaped because it is appended straight onto the URL, where characters
            // such as '+' or '&' would change the request.
            var isEmailExist = HttpConnection.GetstringData(Constants.UrlHelper(Constants.ISEMAILEXIST) + Uri.EscapeDataString(email.Text));
            // A null reply ends the handler with no message.
            if (isEmailExist == null) return;

            // Only the exact string "true" blocks registration; any other reply lets it continue.
            if (isEmailExist == "true")
            {
                DependencyService.Get<IToastText>().ShowToastText("Email already registered, use different email to register", ToastLength.Long);
                return;
            }

            DependencyService.Get<IAnalytics>().LogViews("ProfileDetailSaved");

            // All three flags are set together so that only the credit view stays visible.
            ViewModelLocator.UserDetailsVM.ShowProfileView = false;
            ViewModelLocator.UserDetailsVM.ShowCreditView = true;
            ViewModelLocator.UserDetailsVM.ShowTermsCondView = false;
        }
    }
}
