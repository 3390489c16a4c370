/*
 * Code-behind for a Xamarin.Forms ContentView whose content is built from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsView : ContentView
    {
        public TermsAndConditionsView()
        {
            // Builds the XAML-declared child elements; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
