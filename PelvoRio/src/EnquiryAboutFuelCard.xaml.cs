/*
 * Backs a fuel card enquiry form: the constructor fills in the policy text, and the submit handler
 * checks the required fields and both validators before logging an analytics event and running the
 * submit command on the bound view model.
 */
using System;
using PelvoRio.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnquiryAboutFuelCard : ContentView
    {
        public EnquiryAboutFuelCard()
        {
            // Must run before anything touches policyLink, since the named controls are created
            // here.
            InitializeComponent();
            policyLink.Text = "<div>By giving us your email address you confirm you are happy for us to notify you of offers and services by email. We won’t bombard you – tell us at any time if you want to unsubscribe. Don’t worry – we respect your data. We keep it securely and responsibly and we only release it in accordance with the law; otherwise we don’t pass on. See <a href= \"https://www.provider-site.example/privacy-policy/\">privacy policy</a> for more.</div>";
        }
        void Handle_SubmitClicked(object sender, EventArgs e)
        {
            // Any blank field or failed validator shows one toast and returns before analytics or
            // submission.
            if (string.IsNullOrWhiteSpace(fname.Text) || string.IsNullOrWhiteSpace(jobtitle.Text) || string.IsNullOrWhiteSpace(company.Text)
                || string.IsNullOrWhiteSpace(phoneNumber.Text) || string.IsNullOrWhiteSpace(email.Text) || string.IsNullOrWhiteSpace(postcCode.Text) ||
                !emailValidator.IsValid || !phoneValidator.IsValid)
            {
                DependencyService.Get<IToastText>().ShowToastText("Please enter mandatory fields", ToastLength.Long);
                return;
            }

            var viewModel = this.BindingContext as ContactUsViewModel;

            // The event is logged only when a ContactUsViewModel is bound, so logging matches
            // actual submission.
            if (viewModel != null)
            {
                DependencyService.Get<IAnalytics>().LogViews("EnquiryAboutFuelCardSubmitted");
            }

            // With any other binding context nothing is submitted; the string tells the shared
            // command which form sent it.
            viewModel?.SubmitBtnCommand.Execute("EnquiryFuelCard");
        }
    }
}
