/*
 * A content view with a two-way bindable IsNavigated flag, false by default, and a back-button
 * hook that subclasses can override and that does nothing here.
 */
using Xamarin.Forms;

namespace priroVel.Forms.Layout
{
    public class NavigatingContentView : ContentView
    {
        public static readonly BindableProperty IsNavigatedProperty = BindableProperty.Create<NavigatingContentView, bool>(view => view.IsNavigated, defaultValue: false, BindingMode.TwoWay);
        
        public bool IsNavigated
        {
            get { return (bool)GetValue(IsNavigatedProperty); }
            set { SetValue(IsNavigatedProperty, value); }
        }
        
        public virtual void BackbuttonPressed()
        {
        }
    }
}
