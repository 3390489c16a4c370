/*
 * Subclasses WebView as a separate type with no added members.
 */
using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    public class CustomWebView : WebView
    {
        public CustomWebView()
        {
        }
    }
}
