using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Settings tab: shows the settings view and holds, as its BindingContext, the same
    /// ProfileSettingViewModel that the view shows, so HomeViewModel refreshes what the user sees.
    /// The nearest station's directions are shown over it, as on the other tabs.
    /// </summary>
    public class ProfileSettingsPage : CustomPage
    {
        StackLayout childdirectionRouteStack = new StackLayout { BackgroundColor = Color.White, IsVisible = false };

        public ProfileSettingsPage()
        {
            var view = new ProfileSettingsView();
            Content = new Grid { Children = { view, childdirectionRouteStack } };
            BindingContext = view.Content.BindingContext;
        }

        protected override bool OnBackButtonPressed()
        {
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
            var item = await base.DrawSinglePoint(fromPos, fromplace);
            if (item == null)
            {
                return null;
            }

            childdirectionRouteStack.Children.Clear();
            childdirectionRouteStack.Children.Add(item);
            childdirectionRouteStack.IsVisible = true;
            childdirectionRouteStack.LayoutTo(new Rectangle(0, 0, this.Width, this.Height), 250, Easing.Linear);

            return item;
        }

        public override void RefreshPage(bool showToast)
        {
            base.RefreshPage(showToast);

            childdirectionRouteStack.IsVisible = false;
            ShowToastMessage = true;
        }
    }
}
