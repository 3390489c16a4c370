/*
 * Login screen that binds to the shared user-details view model, awaits its login and, on success,
 * logs an analytics view and broadcasts the main-page launch message. Other handlers clear the
 * logged-in flag or open the forgot-password and registration pages modally.
 */
using System;

using Xamarin.Forms;
using priroVel.Forms.Controls;
using priroVel.Forms.Pages;
using PelvoRio.Interface;

namespace PelvoRio {
	public partial class LoginPage : priroVel.Forms.Pages.CustomPage {

		public LoginPage() {
			InitializeComponent();
			// BindingContext is the same object later reached through ViewModelLocator, so
			// handlers use either.
			BindingContext = ViewModelLocator.UserDetailsVM;
		}

		async void Handle_Clicked(object sender, System.EventArgs e) {
            (BindingContext as UserDetailsVM).IsLoading = true;
            await System.Threading.Tasks.Task.Delay(300);
			var isvalid = await ViewModelLocator.UserDetailsVM.LoginClicked();
            if (isvalid){
                var analytics = DependencyService.Get<IAnalytics>();
                analytics.LogViews("LoggedIn");
                // Showing the main page is left to subscribers of this message; a failed login
                // sends nothing and the page stays.
                MessagingCenter.Send<object>(this, App.EVENT_LAUNCH_MAIN_PAGE);
            }
		}
        void Handle_BackbtnClicked(object sender, System.EventArgs e)
        {
            (BindingContext as UserDetailsVM).CurrentUser.IsLoggedin = false;
        }
        private async void ForgotPasswordTapped(object sender, EventArgs e)
        {
            var forgot_nav = new CustomNavigationPage(new ForgotPassword()) { BarTextColor = Color.Gray, BarBackgroundColor = Color.White };
            await App.PushModalAsync(forgot_nav, false);
        }
        private async void NewUserTapped(object sender, EventArgs e)
        {
            ViewModelLocator.UserDetailsVM.IsLoading = true;
            var new_user_nav = new CustomNavigationPage(new RegesterPage()) { BarTextColor = Color.Gray, BarBackgroundColor = Color.White };
            await App.PushModalAsync(new_user_nav, false);
            // IsLoading stays true only until the modal push completes, not until registration
            // finishes.
            ViewModelLocator.UserDetailsVM.IsLoading = false;
        }
    }
}
