/*
 * Lets the user pick yes or no for owning a fuel card, remove listed cards and move on to the
 * terms step, all through the shared UserDetailsVM from ViewModelLocator. The radio group writes
 * HaveFuelCard, the remove button forwards the clicked card, and saving logs an analytics view
 * before switching the visible sections. When bound to a UserDetailsVM, the view hands it its
 * listView.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelvoRio.Interface;
using priroVel.Forms.Controls;

namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardDetailsReg : ContentView
    {
        public CardDetailsReg()
        {
            InitializeComponent();
            yesnogroup.ItemsSource = new string[] { "yes", "no" };

            // Index 1 is "no", so "no" starts selected.
            yesnogroup.SelectedIndex = 1;
        }
        void Handle_CheckedChanged(object sender, int e)
        {
            CustomRadioButton radioButton = sender as CustomRadioButton;
            if (radioButton == null)
            {
                return;
            }
            // An Id of -1 leaves HaveFuelCard unchanged; Id 0 sets it true and any other Id sets
            // false.
            if (radioButton.Id == -1)
            {
                return;
            }
            ViewModelLocator.UserDetailsVM.NewUser.HaveFuelCard = radioButton.Id == 0 ? true : false;
        }
        void Handle_Clicked(object sender, System.EventArgs e)
        {
            DependencyService.Get<IAnalytics>().LogViews("CardDetailsSaved");
            // Exactly one section stays visible afterwards: the terms view.
            ViewModelLocator.UserDetailsVM.ShowProfileView = false;
            ViewModelLocator.UserDetailsVM.ShowCreditView = false;
            ViewModelLocator.UserDetailsVM.ShowTermsCondView = true;
        }
        void Handle_REMOVE_clicked(object sender, System.EventArgs e)
        {
            // Buttons whose CommandParameter is not a UsersFuelCardDetail do nothing.
            if ((sender as Button).CommandParameter is UsersFuelCardDetail)
            {
                ViewModelLocator.UserDetailsVM.RemoveClicked((sender as Button).CommandParameter as UsersFuelCardDetail);
            }
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any other binding context type leaves List unset.
            if(this.BindingContext is UserDetailsVM)
            {
                (this.BindingContext as UserDetailsVM).List = this.listView;
            }
        }

    }
}
