/*
 * Extends Switch with four bindable properties: on and off label text, defaulting to "ON" and
 * "OFF", and on and off tint colors, defaulting to green and white. Each CLR property reads and
 * writes through its BindableProperty, so the values can be data-bound or set by styles.
 */
using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    public class CustomSwitch : Switch
    {

        /// <summary>
        /// The lambda only names the property for the generic Create overload, and the second
        /// argument is the default value.
        /// </summary>
        public static readonly BindableProperty TextOnProperty =
          BindableProperty.Create<CustomSwitch, string>(p => p.TextOn, "ON");
        public string TextOn
        {
            get { return (string)GetValue(TextOnProperty); }
            set { SetValue(TextOnProperty, value); }
        }

        public static readonly BindableProperty TextOffProperty =
         BindableProperty.Create<CustomSwitch, string>(p => p.TextOff, "OFF");
        public string TextOff
        {
            get { return (string)GetValue(TextOffProperty); }
            set { SetValue(TextOffProperty, value); }
        }

        /// <summary>
        /// Color is a value type, so the getter's cast never meets null and falls back to the
        /// default.
        /// </summary>
        public static readonly BindableProperty OnTintColorProperty =
        BindableProperty.Create<CustomSwitch, Color>(p => p.OnTintColor, Color.Green);
        public Color OnTintColor
        {
            get { return (Color)GetValue(OnTintColorProperty); }
            set { SetValue(OnTintColorProperty, value); }
        }

        public static readonly BindableProperty OffTintColorProperty =
        BindableProperty.Create<CustomSwitch, Color>(p => p.OffTintColor, Color.White);
        public Color OffTintColor
        {
            get { return (Color)GetValue(OffTintColorProperty); }
            set { SetValue(OffTintColorProperty, value); }
        }
    }

}
