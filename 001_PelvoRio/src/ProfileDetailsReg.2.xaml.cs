using Xamarin.Essentials;
using Xamarin.Forms;


namespace PelvoRio
{
    public partial class ProfileDetailsReg : ContentView
    {
        public ProfileDetailsReg()
        {
            // Builds the profile step declared in the paired XAML; its bindings come from the host
            // page.
            InitializeComponent();
        }
    }
}
