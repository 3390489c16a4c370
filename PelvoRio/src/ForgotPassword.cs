/*
 * Builds the email entry and the submit button in code, bound to a ForgotPasswordViewModel.
 */
using priroVel.Forms.Controls;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Asks for the account's email and has the server email the password.
    /// </summary>
    public class ForgotPassword : ContentPage
    {
        public ForgotPassword()
        {
            var viewModel = new ForgotPasswordViewModel();
            var email = new LoginEntry { Placeholder = "Email", KeyBoardType = KeyBoardType.Email };
            // The binding resolves once BindingContext is set below.
            email.SetBinding(Entry.TextProperty, nameof(ForgotPasswordViewModel.EMail));
            var submit = new Button { Text = "Submit" };
            // Submit calls the view model directly, not through a command. What is sent and any
            // message shown are up to the view model.
            submit.Clicked += (sender, e) => viewModel.LoadPassord();
            Title = "Forgot Password";
            BindingContext = viewModel;
            Content = new StackLayout { Padding = 15, Children = { email, submit } };
        }
    }
}
