/*
 * Provides a password-change form that clears the confirmation field whenever the new password is
 * emptied, and on save requires all three fields filled and validated before logging an analytics
 * view and running the bound view model's update-password command.
 */
using PelvoRio.Interface;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordView : ContentView
    {
        public ChangePasswordView()
        {
            InitializeComponent();
            // The handler is attached after InitializeComponent because the named controls only
            // exist once the XAML has loaded.
            newPass.PropertyChanged += NewPass_PropertyChanged;
        }

        private void NewPass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A whitespace-only new password also clears the confirmation, so it must be retyped
            // for the next value.
            if (e.PropertyName == "Text" && string.IsNullOrWhiteSpace(newPass.Text))            
                confirmPass.Text = "";            
        }



        public void SaveClicked(Object sender, EventArgs e)
        {
            // Any blank field or failing validator shows a toast and stops here, so the command
            // never runs with partial input.
            if (string.IsNullOrWhiteSpace(originalPass.Text) ||
                string.IsNullOrWhiteSpace(newPass.Text) ||
                string.IsNullOrWhiteSpace(confirmPass.Text) ||
                !originalPassValidator.IsValid ||
                !newPassValidator.IsValid ||
                !confirmPassValidator.IsValid)
            {
                DependencyService.Get<IToastText>().ShowToastText("Please enter mandatory fields", ToastLength.Long);
                return;
            }

            // If BindingContext is not a ProfileSettingViewModel, nothing is logged and no command
            // executes.
            ProfileSettingViewModel viewModel = BindingContext as ProfileSettingViewModel;

            if (viewModel != null)
            {
                DependencyService.Get<IAnalytics>().LogViews("NewPasswordSet");
            }
            viewModel?.UpdatePasswordCommand.Execute(null);
        }

    }
}
