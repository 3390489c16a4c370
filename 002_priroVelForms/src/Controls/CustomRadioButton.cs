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

        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CustomRadioButton), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var button = (CustomRadioButton)bindable;
                    button.CheckedChanged?.Invoke(button, (bool)newValue);
                });

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomRadioButton), string.Empty);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CustomRadioButton), Color.Default);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(CustomRadioButton), -1d);

        public static readonly BindableProperty RadioButtonColorProperty =
            BindableProperty.Create(nameof(RadioButtonColor), typeof(Color), typeof(CustomRadioButton), Color.Default);

        public static readonly BindableProperty CheckedImageProperty =
            BindableProperty.Create(nameof(CheckedImage), typeof(ImageSource), typeof(CustomRadioButton));

        public static readonly BindableProperty UnCheckedImageProperty =
            BindableProperty.Create(nameof(UnCheckedImage), typeof(ImageSource), typeof(CustomRadioButton));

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

        public new int Id { get; set; } = -1;

        public event EventHandler<bool> CheckedChanged;

        public CustomRadioButton()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Checked = !Checked;
            GestureRecognizers.Add(tap);
        }
    }
}
