using priroVel.Forms.Controls;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Contact tab: the segment chooses the form shown and sets the view model's SelectedView, so
    /// the submit posts that form.
    /// </summary>
    public class ContactUsPage : CustomPage
    {
        public ContactUsPage()
        {
            var viewModel = new ContactUsViewModel();
            var reportAppIssue = new ReportAppIssue();
            var enquiryAboutFuelCard = new EnquiryAboutFuelCard { IsVisible = false };
            var segment = new SegmentControl { SegmentsItems = "Report App Issue;Fuel Card Enquiry", SelectedSegment = 0 };
            segment.SelectedSegmentChanged += (sender, index) =>
            {
                viewModel.SelectedView = (ContactUsViewEnum)index;
                reportAppIssue.IsVisible = index == 0;
                enquiryAboutFuelCard.IsVisible = index == 1;
            };
            BindingContext = viewModel;
            Content = new ScrollView
            {
                Content = new StackLayout { Padding = 15, Children = { segment, reportAppIssue, enquiryAboutFuelCard } }
            };
        }
    }
}
