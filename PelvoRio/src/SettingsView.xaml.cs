/*
 * Settings screen that, once bound to a ProfileSettingViewModel, gives that view model its scroll
 * view and switches the view model's selected section when a tap's parameter names one.
 */
using System;
using priroVel.Forms.Layout;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PelvoRio
{

    public partial class SettingsView : NavigatingContentView
    {
        ProfileSettingViewModel PSVM;
        public SettingsView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // PSVM is set only when the binding context is this view model type, so taps depend on
            // this having run first.
            if (this.BindingContext is ProfileSettingViewModel)
            {
                PSVM = (this.BindingContext as ProfileSettingViewModel);
                PSVM.parentScroll = myScroll;
            }
        }


        void Handle_Tapped(object sender, System.EventArgs e)
        {
            string param = (e as TappedEventArgs).Parameter.ToString();

            // Parameters other than these three leave SelectedView unchanged.
            switch (param)
            {
                case "Profile":
                    PSVM.SelectedView = SettingsViewEnum.MyProfile;
                    break;

                case "CardDetails":
                    PSVM.SelectedView = SettingsViewEnum.CardDetails;
                    break;

                case "ChangePassword":
                    PSVM.SelectedView = SettingsViewEnum.ChangePassword;
                    break;
            }

        }

    }
}
