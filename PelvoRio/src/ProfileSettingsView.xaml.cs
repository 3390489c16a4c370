/*
 * Builds the view from its XAML, then gives the settingsView element a new ProfileSettingViewModel
 * as its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ProfileSettingsView : ContentView
    {
        ProfileSettingViewModel ViewModel;
        public ProfileSettingsView()
        {
            InitializeComponent();
            ViewModel = new ProfileSettingViewModel();
            // This must come after InitializeComponent, which creates settingsView from the XAML.
            settingsView.BindingContext = ViewModel;
        }
    }
}
