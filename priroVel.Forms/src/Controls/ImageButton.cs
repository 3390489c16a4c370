using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// A Button that shows an image of the requested size beside or above its text; DisabledSource
    /// is shown instead while the button is disabled.
    /// </summary>
    public class ImageButton : Button
    {
        #region "Properties and Data Bound properties"

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create<ImageButton, ImageSource>(p => p.Source, null);

        public static readonly BindableProperty DisabledSourceProperty =
            BindableProperty.Create<ImageButton, ImageSource>(p => p.DisabledSource, null);

        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create<ImageButton, ImageOrientation>(p => p.Orientation, ImageOrientation.ImageToLeft);

        public static readonly BindableProperty ImageWidthRequestProperty =
            BindableProperty.Create<ImageButton, int>(p => p.ImageWidthRequest, 0);

        public static readonly BindableProperty ImageHeightRequestProperty =
            BindableProperty.Create<ImageButton, int>(p => p.ImageHeightRequest, 0);

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public ImageSource DisabledSource
        {
            get { return (ImageSource)GetValue(DisabledSourceProperty); }
            set { SetValue(DisabledSourceProperty, value); }
        }

        public ImageOrientation Orientation
        {
            get { return (ImageOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public int ImageWidthRequest
        {
            get { return (int)GetValue(ImageWidthRequestProperty); }
            set { SetValue(ImageWidthRequestProperty, value); }
        }

        public int ImageHeightRequest
        {
            get { return (int)GetValue(ImageHeightRequestProperty); }
            set { SetValue(ImageHeightRequestProperty, value); }
        }

        #endregion
    }
}
