/*
 * Builds a white content view holding one centred black label, whose text binds to the context's
 * Title while the view's background colour binds to its Background.
 */
using Xamarin.Forms;

namespace priroVel.Forms
{
    public class DefaultTemplate : ContentView
    {
        public DefaultTemplate()
        {
            this.BackgroundColor = Xamarin.Forms.Color.White;

            var label = new Label
            {
                XAlign = TextAlignment.Center,
                TextColor = Color.Black
            };

            label.SetBinding(Label.TextProperty, "Title");

            this.SetBinding(ContentView.BackgroundColorProperty, "Background");

            // CenterAndExpand gives the layout the spare vertical space and centres the label
            // within it.
            var layout = new StackLayout {
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            layout.Children.Add(label);

            base.Content = layout;
        }
    }
}
