using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Shown instead of the app when there is no connection at start.
    /// </summary>
    public class NetworkErrorPage : ContentPage
    {
        public NetworkErrorPage()
        {
            Title = "No Internet Connection";
            Content = new Label
            {
                Text = "You are not connected to the internet, please check your data connection.",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
        }
    }
}
