/*
 * A compiled XAML content view that shows a data-consent notice and starts user registration. The
 * constructor builds the XAML tree and then fills the notice label with HTML markup. Both event
 * handlers run the same registration command on the shared user-details view model; the click path
 * also logs an analytics view first.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelvoRio.Interface;

namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndCondition : ContentView
    {
        public TermsAndCondition()
        {
            // This must run first, because policyLink is created by the XAML and is still null
            // until it does.
            InitializeComponent();
            /// For html in lblStyle
            policyLink.Text = "<div>(†) If you have given us your email address then that is your indication that you consent " +
                                "to us and carefully selected third parties contacting you by email – you won’t be bombarded. You can opt out now or at any time " +
                                "if you don’t want to hear from us or a third party. Don’t worry – Motorway Circle will respect your data. We keep it on servers in the EU " +
                                "in line with our security rules and data protection laws. We use reliable companies to process data for us " +
                                "and may have to pass it to law enforcement personnel upon request. Any third party will also comply with these standards. You can learn more about how we handle data in our <a href= \"https://www.northfield.example/privacy-policy/\">privacy policy</a>. If you’d like to have a " +
                                "chat about data protection please drop us a line on info@northfield.example or write to the Data Protection Officer, 1 Example Street, Sampletown, AB1 2CD. " +
                                "Motorway Circle is a trading name of Northfield Fleet Ltd, (Company No. 0000000).</div>";
        }

        private void Handle_Tapped(object sender, EventArgs e)
        {
            // The tap path starts registration without logging analytics, unlike Handle_Clicked.
            ViewModelLocator.UserDetailsVM.RegisterNewUserCommand.Execute(null);
        }

        private void Handle_Clicked(object sender, EventArgs e)
        {
            // The view is logged before Execute, so it is recorded even if the command then
            // throws.
            DependencyService.Get<IAnalytics>().LogViews("RegesteredAndLoggedIn");
            ViewModelLocator.UserDetailsVM.RegisterNewUserCommand.Execute(null);
        }
    }
}
