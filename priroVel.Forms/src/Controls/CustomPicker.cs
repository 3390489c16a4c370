/*
 * Adds border colour, width and radius to a Picker as bindable properties. The class stores these
 * values and changes nothing else about the picker.
 */
using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// A Picker with a drawn rounded border.
    /// </summary>
    public class CustomPicker : Picker
    {
        #region "Properties and Data Bound properties"

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create<CustomPicker, Color>(p => p.BorderColor, Color.Default);

        /// <summary>
        /// Width and radius default to 0 and colour to Color.Default. None of the three has a
        /// change callback, so setting them runs no code in this class.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create<CustomPicker, double>(p => p.BorderWidth, 0d);

        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create<CustomPicker, double>(p => p.BorderRadius, 0d);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public double BorderRadius
        {
            get { return (double)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }

        #endregion
    }
}
