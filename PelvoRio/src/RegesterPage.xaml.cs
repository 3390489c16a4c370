/*
 * Registration page whose profile, card details and terms sections all bind to one shared
 * user-details view model; cancelling resets that model and closes the modal page.
 */
using System;
using priroVel.Forms.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelvoRio
{
    public partial class RegesterPage : priroVel.Forms.Pages.CustomPage
    {
        public RegesterPage()
        {
            InitializeComponent();
            ViewModelLocator.UserDetailsVM.parentScroll = scroll;
            profile.BindingContext = cardDetails.BindingContext = termAndCond.BindingContext = ViewModelLocator.UserDetailsVM;
        }

        async void Handle_Cancel_Clicked(object sender, System.EventArgs e)
        {
            // The view model is shared and outlives this page, so cancel discards the entered user
            // and shows only the profile section again, letting the next visit start fresh.
            ViewModelLocator.UserDetailsVM.NewUser = new UserInformation();
            ViewModelLocator.UserDetailsVM.ShowProfileView = true;
            ViewModelLocator.UserDetailsVM.ShowCreditView = false;
            ViewModelLocator.UserDetailsVM.ShowTermsCondView = false;
            await App.PopModalAsync(false);
        }
    }
}
