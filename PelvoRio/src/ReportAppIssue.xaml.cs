/*
 * Collects an app-issue report. The constructor fills policyLink with a privacy note. The submit
 * handler needs non-blank name, phone, email and details and passing email and phone validators;
 * otherwise it shows a long toast and stops.
 */
using System;
using PelvoRio.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportAppIssue : ContentView
    {
        public ReportAppIssue()
        {
            InitializeComponent();

            policyLink.Text = @"<div>Don’t worry – we respect your data. We keep it securely and responsibly and we only release it in accordance with the law; otherwise we don’t pass on. See <a href= ""https://www.northwind.example/privacy-policy/"">privacy policy</a> for more.</div>";
        }

        void Handle_SubmitClicked (object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(fname.Text) || string.IsNullOrWhiteSpace(phoneNumber.Text) || string.IsNullOrWhiteSpace(email.Text)
                || string.IsNullOrWhiteSpace(details.Text) || !emailValidator.IsValid || !phoneValidator.IsValid)
            {
                DependencyService.Get<IToastText>().ShowToastText("Please enter mandatory fields", ToastLength.Long);
                return;
            }

            // If BindingContext is not a ContactUsViewModel, neither the analytics log nor the
            // submit command runs.
            var viewModel = BindingContext as ContactUsViewModel;
            if (viewModel != null)
            {
                DependencyService.Get<IAnalytics>().LogViews("ReportIssueSubmitted");
            }
            // The "ReportIssue" argument is passed to the view model's submit command.
            viewModel?.SubmitBtnCommand.Execute("ReportIssue");
        }
    }
}
