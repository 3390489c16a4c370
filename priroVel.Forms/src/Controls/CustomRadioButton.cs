/*
 * Like CheckBox, but the Checked property's callback raises CheckedChanged with the new value. The
 * event fires whether the change came from a tap, a binding or code such as BindableRadioGroup. A
 * tap only flips Checked, so a button standing alone can be unchecked again. Keeping exactly one
 * choice is left to a group that listens to CheckedChanged and reads Id.
 */
using System;
using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// A radio button drawn by the platform from CheckedImage/UnCheckedImage, with Text beside it.
    /// A tap toggles Checked, which binds two-way by default; CheckedChanged reports each change.
    /// Id is its index in a BindableRadioGroup, -1 outside one.
    /// </summary>
    public class CustomRadioButton : View
    {
        #region "Properties and Data Bound properties"

        /// <summary>
        /// The event is raised inside the property callback. A handler that sets Checked again, as
        /// BindableRadioGroup does to keep its choice, re-enters this callback, so listeners
        /// receive false followed by true.
        /// </summary>
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create<CustomRadioButton, bool>(p => p.Checked, false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var button = (CustomRadioButton)bindable;
                    button.CheckedChanged?.Invoke(button, newValue);
                });

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create<CustomRadioButton, string>(p => p.Text, string.Empty);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create<CustomRadioButton, Color>(p => p.TextColor, Color.Default);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create<CustomRadioButton, double>(p => p.FontSize, -1d);

        public static readonly BindableProperty RadioButtonColorProperty =
            BindableProperty.Create<CustomRadioButton, Color>(p => p.RadioButtonColor, Color.Default);

        public static readonly BindableProperty CheckedImageProperty =
            BindableProperty.Create<CustomRadioButton, ImageSource>(p => p.CheckedImage, null);

        public static readonly BindableProperty UnCheckedImageProperty =
            BindableProperty.Create<CustomRadioButton, ImageSource>(p => p.UnCheckedImage, null);

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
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

        public Color RadioButtonColor
        {
            get { return (Color)GetValue(RadioButtonColorProperty); }
            set { SetValue(RadioButtonColorProperty, value); }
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

        #endregion

        /// <summary>
        /// The new keyword hides Element.Id, which is a Guid, only for code that uses the button as
        /// a CustomRadioButton. Code that holds it as an Element or View gets the framework Guid
        /// instead of this index.
        /// </summary>
        public new int Id { get; set; } = -1;

        public event EventHandler<bool> CheckedChanged;

        public CustomRadioButton()
        {
            var tap = new TapGestureRecognizer();
            // Each tap writes the flipped value, which raises CheckedChanged through the property
            // callback.
            tap.Tapped += (sender, e) => Checked = !Checked;
            GestureRecognizers.Add(tap);
        }
    }
}
