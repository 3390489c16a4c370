namespace PelvoRio
{
    /// <summary>
    /// Settings tab: shows the settings view and holds, as its BindingContext, the same
    /// ProfileSettingViewModel that the view shows, so HomeViewModel refreshes what the user sees.
    /// </summary>
    public class ProfileSettingsPage : CustomPage
    {
        public ProfileSettingsPage()
        {
            var view = new ProfileSettingsView();
            Content = view;
            BindingContext = view.Content.BindingContext;
        }
    }
}
