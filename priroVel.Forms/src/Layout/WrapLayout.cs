using System;
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace priroVel.Forms.Layout
{
    /// <summary>
    /// Lays its children out in a line along Orientation and wraps onto a new line when the next
    /// child does not fit. Children are the views written inside it, or one ItemTemplate view per
    /// ItemsSource item when ItemsSource is set.
    /// </summary>
    public class WrapLayout : Layout<View>
    {
        #region "Properties and Data Bound properties"

        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create<WrapLayout, StackOrientation>(p => p.Orientation, StackOrientation.Vertical,
                propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).InvalidateLayout());

        public static readonly BindableProperty SpacingProperty =
            BindableProperty.Create<WrapLayout, double>(p => p.Spacing, 6d,
                propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).InvalidateLayout());

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create<WrapLayout, IEnumerable>(p => p.ItemsSource, null,
                propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).OnItemsSourceChanged(oldValue));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create<WrapLayout, DataTemplate>(p => p.ItemTemplate, null,
                propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).BuildItems());

        public StackOrientation Orientation
        {
            get { return (StackOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        #endregion

        void OnItemsSourceChanged(IEnumerable oldItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= OnCollectionChanged;
            }
            if (ItemsSource is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnCollectionChanged;
            }
            BuildItems();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            BuildItems();
        }

        void BuildItems()
        {
            if (ItemsSource == null)
            {
                return;
            }
            Children.Clear();
            foreach (var item in ItemsSource)
            {
                var content = ItemTemplate?.CreateContent();
                var view = (content as ViewCell)?.View ?? content as View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                Children.Add(view);
            }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(Arrange(widthConstraint, heightConstraint, null));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            Arrange(width, height, (child, bounds) => LayoutChildIntoBoundingRegion(child, bounds.Offset(x, y)));
        }

        /// <summary>
        /// Walks the visible children in order, placing each after the previous one on its line
        /// and starting a new line when it would pass the available length; returns the size used.
        /// </summary>
        Size Arrange(double width, double height, Action<View, Rectangle> place)
        {
            bool horizontal = Orientation == StackOrientation.Horizontal;
            double limit = horizontal ? width : height;
            double along = 0, across = 0, lineDepth = 0, longest = 0;
            foreach (var child in Children)
            {
                if (!child.IsVisible)
                {
                    continue;
                }
                var request = child.Measure(width, height, MeasureFlags.IncludeMargins).Request;
                double length = horizontal ? request.Width : request.Height;
                double depth = horizontal ? request.Height : request.Width;
                if (along > 0 && along + length > limit)
                {
                    across += lineDepth + Spacing;
                    along = 0;
                    lineDepth = 0;
                }
                place?.Invoke(child, horizontal ? new Rectangle(along, across, length, depth) : new Rectangle(across, along, depth, length));
                longest = Math.Max(longest, along + length);
                along += length + Spacing;
                lineDepth = Math.Max(lineDepth, depth);
            }
            double total = across + lineDepth;
            return horizontal ? new Size(longest, total) : new Size(total, longest);
        }
    }
}
