using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// A Button whose text can be aligned inside it.
    /// </summary>
    public class ExtendedButton : Button
    {
        #region "Properties and Data Bound properties"

        /// <summary>
        /// Both alignments default to Center. These only carry values with no change callbacks;
        /// nothing in this class applies them to the text.
        /// </summary>
        public static readonly BindableProperty HorizontalContentAlignmentProperty =
            BindableProperty.Create<ExtendedButton, TextAlignment>(p => p.HorizontalContentAlignment, TextAlignment.Center);

        public static readonly BindableProperty VerticalContentAlignmentProperty =
            BindableProperty.Create<ExtendedButton, TextAlignment>(p => p.VerticalContentAlignment, TextAlignment.Center);

        public TextAlignment HorizontalContentAlignment
        {
            get { return (TextAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        public TextAlignment VerticalContentAlignment
        {
            get { return (TextAlignment)GetValue(VerticalContentAlignmentProperty); }
            set { SetValue(VerticalContentAlignmentProperty, value); }
        }

        #endregion
    }
}
