/*
 * Lays the two contact forms and a hidden directions panel in one grid cell. While directions are
 * shown, the back button goes to the route view instead of leaving the page. A refresh hides the
 * directions again.
 */
using System.Threading.Tasks;
using priroVel.Forms.Controls;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Contact tab: the segment chooses the form shown and sets the view model's SelectedView, so
    /// the submit posts that form. The nearest station's directions are shown over it, as on the
    /// other tabs.
    /// </summary>
    public class ContactUsPage : CustomPage
    {
        StackLayout childdirectionRouteStack = new StackLayout { BackgroundColor = Color.White, IsVisible = false };

        public ContactUsPage()
        {
            var viewModel = new ContactUsViewModel();
            var reportAppIssue = new ReportAppIssue();
            // Hidden at start because the segment starts on 0, the app issue form.
            var enquiryAboutFuelCard = new EnquiryAboutFuelCard { IsVisible = false };
            var segment = new SegmentControl { SegmentsItems = "Report App Issue;Fuel Card Enquiry", SelectedSegment = 0 };
            // The segment index is cast straight to the enum, so the segment order must match the
            // enum: 0 ReportAppIssue, 1 EnquiryByFuelCard.
            segment.SelectedSegmentChanged += (sender, index) =>
            {
                viewModel.SelectedView = (ContactUsViewEnum)index;
                reportAppIssue.IsVisible = index == (int)ContactUsViewEnum.ReportAppIssue;
                enquiryAboutFuelCard.IsVisible = index == (int)ContactUsViewEnum.EnquiryByFuelCard;
            };
            BindingContext = viewModel;
            var form = new ScrollView
            {
                Content = new StackLayout { Padding = 15, Children = { segment, reportAppIssue, enquiryAboutFuelCard } }
            };
            // Both children share the grid's single cell; the route stack is added last, so it
            // draws over the form.
            Content = new Grid { Children = { form, childdirectionRouteStack } };
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the page is not popped while directions
            // are shown. Hiding them is left to the route view.
            if (childdirectionRouteStack.IsVisible == true)
            {
                if (this.DirectionRoute != null)
                {
                    this.DirectionRoute.BackbuttonPressed();
                }
                return true;
            }
            return base.OnBackButtonPressed();
        }

        public async override Task<DirectionRootView> DrawSinglePoint(Geolocator.Abstractions.Position fromPos = null, string fromplace = "")
        {
            // A null from the base leaves the panel untouched and hidden.
            var item = await base.DrawSinglePoint(fromPos, fromplace);
            if (item == null)
            {
                return null;
            }

            // Cleared first so only the latest directions are shown.
            childdirectionRouteStack.Children.Clear();
            childdirectionRouteStack.Children.Add(item);
            childdirectionRouteStack.IsVisible = true;
            // The 250 ms animation is not awaited, so the method returns before the panel has
            // finished filling the page.
            childdirectionRouteStack.LayoutTo(new Rectangle(0, 0, this.Width, this.Height), 250, Easing.Linear);

            return item;
        }

        public override void RefreshPage(bool showToast)
        {
            base.RefreshPage(showToast);

            // ShowToastMessage is set to true whatever showToast was.
            childdirectionRouteStack.IsVisible = false;
            ShowToastMessage = true;
        }
    }
}
