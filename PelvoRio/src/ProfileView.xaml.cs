/*
 * Backs a profile form: a ProfileSettingViewModel binding context gets its gender and title set,
 * and the update click checks the mandatory inputs, showing a toast on failure, otherwise logging
 * analytics and running the model's update command.
 */
using System;
using PelvoRio.Interface;
using priroVel.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvoRio
{
    public partial class ProfileView : ContentView
    {

        public ProfileView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other binding context type is ignored, so this setup never runs for it.
            if(BindingContext != null && BindingContext is ProfileSettingViewModel)
            {
                (BindingContext as ProfileSettingViewModel).SetGender();
                (BindingContext as ProfileSettingViewModel).SetTitle();
            }
        }

        public void UpdateClicked(object sender, EventArgs e)
        {
            // A single blank field, an unpicked title or a failed validator stops the update.
            if (string.IsNullOrWhiteSpace(fName.Text) ||
                string.IsNullOrWhiteSpace(lName.Text) ||
                string.IsNullOrWhiteSpace(company.Text) ||
                string.IsNullOrWhiteSpace(phoneNumber.Text) ||
                string.IsNullOrWhiteSpace(email.Text) ||
                titlePicker.SelectedIndex < 0 ||
                !emailValidator.IsValid ||
                !phoneValidator.IsValid)
            {
                DependencyService.Get<IToastText>().ShowToastText("Please enter valid mandatory fields", ToastLength.Long);
                return;
            }

            // With any other binding context vm is null, so nothing is logged and no command runs.
            var vm = BindingContext as ProfileSettingViewModel;
            if (vm != null)
            {
                DependencyService.Get<IAnalytics>().LogViews("ProfileViewUpdated");
            }

            vm?.UpdateCommand.Execute(null);
        }
    }
}
