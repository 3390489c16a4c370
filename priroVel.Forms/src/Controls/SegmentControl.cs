using System;
using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// A segmented control drawn by the platform; SegmentsItems holds the segment titles separated
    /// by ";". A change of SelectedSegment raises SelectedSegmentChanged with the new index. A
    /// change made while the control has no BindingContext yet is raised once it gets one, so
    /// handlers that read the BindingContext find it set.
    /// </summary>
    public class SegmentControl : View
    {
        #region "Properties and Data Bound properties"

        public static readonly BindableProperty SegmentsItemsProperty =
            BindableProperty.Create<SegmentControl, string>(p => p.SegmentsItems, string.Empty);

        public static readonly BindableProperty SelectedSegmentProperty =
            BindableProperty.Create<SegmentControl, int>(p => p.SelectedSegment, -1, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((SegmentControl)bindable).OnSelectedSegmentChanged());

        public static readonly BindableProperty SelectedSegemntColorProperty =
            BindableProperty.Create<SegmentControl, Color>(p => p.SelectedSegemntColor, Color.Default);

        public static readonly BindableProperty SelectedSegmentTextColorProperty =
            BindableProperty.Create<SegmentControl, Color>(p => p.SelectedSegmentTextColor, Color.Default);

        public static readonly BindableProperty UnSelectedSegemntTextColorProperty =
            BindableProperty.Create<SegmentControl, Color>(p => p.UnSelectedSegemntTextColor, Color.Default);

        public static readonly BindableProperty SegmentBorderProperty =
            BindableProperty.Create<SegmentControl, double>(p => p.SegmentBorder, 0d);

        public static readonly BindableProperty SegmentBorderColorProperty =
            BindableProperty.Create<SegmentControl, Color>(p => p.SegmentBorderColor, Color.Default);

        public static readonly BindableProperty SpaceBetweenSegmentsProperty =
            BindableProperty.Create<SegmentControl, double>(p => p.SpaceBetweenSegments, 0d);

        public static readonly BindableProperty SegmentFontSizeProperty =
            BindableProperty.Create<SegmentControl, double>(p => p.SegmentFontSize, -1d);

        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create<SegmentControl, double>(p => p.BorderRadius, 0d);

        public string SegmentsItems
        {
            get { return (string)GetValue(SegmentsItemsProperty); }
            set { SetValue(SegmentsItemsProperty, value); }
        }

        public int SelectedSegment
        {
            get { return (int)GetValue(SelectedSegmentProperty); }
            set { SetValue(SelectedSegmentProperty, value); }
        }

        public Color SelectedSegemntColor
        {
            get { return (Color)GetValue(SelectedSegemntColorProperty); }
            set { SetValue(SelectedSegemntColorProperty, value); }
        }

        public Color SelectedSegmentTextColor
        {
            get { return (Color)GetValue(SelectedSegmentTextColorProperty); }
            set { SetValue(SelectedSegmentTextColorProperty, value); }
        }

        public Color UnSelectedSegemntTextColor
        {
            get { return (Color)GetValue(UnSelectedSegemntTextColorProperty); }
            set { SetValue(UnSelectedSegemntTextColorProperty, value); }
        }

        public double SegmentBorder
        {
            get { return (double)GetValue(SegmentBorderProperty); }
            set { SetValue(SegmentBorderProperty, value); }
        }

        public Color SegmentBorderColor
        {
            get { return (Color)GetValue(SegmentBorderColorProperty); }
            set { SetValue(SegmentBorderColorProperty, value); }
        }

        public double SpaceBetweenSegments
        {
            get { return (double)GetValue(SpaceBetweenSegmentsProperty); }
            set { SetValue(SpaceBetweenSegmentsProperty, value); }
        }

        public double SegmentFontSize
        {
            get { return (double)GetValue(SegmentFontSizeProperty); }
            set { SetValue(SegmentFontSizeProperty, value); }
        }

        public double BorderRadius
        {
            get { return (double)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }

        #endregion

        bool changePending;

        public event EventHandler<int> SelectedSegmentChanged;

        void OnSelectedSegmentChanged()
        {
            changePending = BindingContext == null;
            if (!changePending)
            {
                SelectedSegmentChanged?.Invoke(this, SelectedSegment);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (changePending && BindingContext != null)
            {
                changePending = false;
                SelectedSegmentChanged?.Invoke(this, SelectedSegment);
            }
        }
    }
}
