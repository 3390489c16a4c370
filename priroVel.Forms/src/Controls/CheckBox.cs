/*
 * Seven bindable properties hold the tick state and its look. Apart from the tap gesture added in
 * the constructor, the class only stores these values. Checked has no change callback and no event
 * of its own, so code that must react to it binds to Checked or listens to PropertyChanged.
 */
using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// A tick box drawn by the platform from CheckedImage/UnCheckedImage, with DefaultText beside
    /// it. A tap toggles Checked, which binds two-way by default.
    /// </summary>
    public class CheckBox : View
    {
        #region "Properties and Data Bound properties"

        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create<CheckBox, bool>(p => p.Checked, false, BindingMode.TwoWay);

        public static readonly BindableProperty CheckBoxColorProperty =
            BindableProperty.Create<CheckBox, Color>(p => p.CheckBoxColor, Color.Default);

        /// <summary>
        /// Both images default to null.
        /// </summary>
        public static readonly BindableProperty CheckedImageProperty =
            BindableProperty.Create<CheckBox, ImageSource>(p => p.CheckedImage, null);

        public static readonly BindableProperty UnCheckedImageProperty =
            BindableProperty.Create<CheckBox, ImageSource>(p => p.UnCheckedImage, null);

        /// <summary>
        /// DefaultText defaults to an empty string, not null.
        /// </summary>
        public static readonly BindableProperty DefaultTextProperty =
            BindableProperty.Create<CheckBox, string>(p => p.DefaultText, string.Empty);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create<CheckBox, Color>(p => p.TextColor, Color.Default);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create<CheckBox, double>(p => p.FontSize, -1d);

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public Color CheckBoxColor
        {
            get { return (Color)GetValue(CheckBoxColorProperty); }
            set { SetValue(CheckBoxColorProperty, value); }
        }

        public ImageSource CheckedImage
        {
            get { return (ImageSource)GetValue(CheckedImageProperty); }
            set { SetValue(CheckedImageProperty, value); }
        }

        public ImageSource UnCheckedImage
        {
            get { return (ImageSource)GetValue(UnCheckedImageProperty); }
            set { SetValue(UnCheckedImageProperty, value); }
        }

        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        #endregion

        public CheckBox()
        {
            var tap = new TapGestureRecognizer();
            // The tap flips Checked rather than setting it, so a second tap clears the box. Under
            // the default two-way mode, each tap also writes to a bound source.
            tap.Tapped += (sender, e) => Checked = !Checked;
            GestureRecognizers.Add(tap);
        }
    }
}
