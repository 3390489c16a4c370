using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// A ViewCell that says whether the platform shows a disclosure arrow and which colour a
    /// selected row gets.
    /// </summary>
    public class ExtendedViewCell : ViewCell
    {
        #region "Properties and Data Bound properties"

        public static readonly BindableProperty ShowDisclousureProperty =
            BindableProperty.Create<ExtendedViewCell, bool>(p => p.ShowDisclousure, false);

        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create<ExtendedViewCell, Color>(p => p.SelectedBackgroundColor, Color.Default);

        public bool ShowDisclousure
        {
            get { return (bool)GetValue(ShowDisclousureProperty); }
            set { SetValue(ShowDisclousureProperty, value); }
        }

        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }

        #endregion
    }
}
