/*
 * Connects this view to a ProfileSettingViewModel: it hands the view model its list control, shows
 * the user's fuel-card flag in a yes/no radio group, and passes remove clicks and radio changes
 * back to the view model.
 */
using System;
using System.Collections.Generic;
using priroVel.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardDetailsView : ContentView
    {
        ProfileSettingViewModel psvm;
        public CardDetailsView()
        {
            InitializeComponent();

            // Index 0 is "yes" and index 1 is "no", and the mapping to the fuel-card flag below
            // depends on this order.
            yesnogroup.ItemsSource = new string[] { "yes", "no" };
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any other binding context is ignored.
            if (BindingContext is ProfileSettingViewModel)
            {
                psvm = BindingContext as ProfileSettingViewModel;
                psvm.List = listView;
                // True selects "yes" (index 0) and false selects "no" (index 1).
                yesnogroup.SelectedIndex = psvm.User.HaveFuelCard ? 0 : 1;
            }
        }

        private void Handle_REMOVE_clicked(object sender, EventArgs e)
        {
            // The clicked button's CommandParameter identifies the card detail, and the as-cast
            // passes null if the parameter is not a UsersFuelCardDetail.
            psvm.RemoveClicked(((Button)sender).CommandParameter as UsersFuelCardDetail);
        }

        private void Handle_CheckedChanged(object sender, int e)
        {
            var radioButton = sender as CustomRadioButton;
            if(radioButton==null || radioButton.Id==-1)
                return;

            // Only Id 0 sets the flag true, and every other Id that reaches here sets it false.
            psvm.User.HaveFuelCard = radioButton.Id==0? true:false;
        }
    }
}
