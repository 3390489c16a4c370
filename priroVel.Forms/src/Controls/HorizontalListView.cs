using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// A horizontal scrolling row of ItemTemplate views, one per ItemsSource item, held in a
    /// StackLayout as Content. A tap on an item selects it; the selected item's view gets
    /// SelectedBackgroundColor.
    /// </summary>
    public class HorizontalListView : ScrollView
    {
        #region "Properties and Data Bound properties"

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create<HorizontalListView, IEnumerable>(p => p.ItemsSource, null,
                propertyChanged: (bindable, oldValue, newValue) => ((HorizontalListView)bindable).OnItemsSourceChanged(oldValue));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create<HorizontalListView, DataTemplate>(p => p.ItemTemplate, null,
                propertyChanged: (bindable, oldValue, newValue) => ((HorizontalListView)bindable).BuildItems());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create<HorizontalListView, object>(p => p.SelectedItem, null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((HorizontalListView)bindable).ShowSelection());

        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create<HorizontalListView, Color>(p => p.SelectedBackgroundColor, Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((HorizontalListView)bindable).ShowSelection());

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

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }

        #endregion

        readonly StackLayout itemsStack = new StackLayout { Orientation = StackOrientation.Horizontal };

        public HorizontalListView()
        {
            Orientation = ScrollOrientation.Horizontal;
            Content = itemsStack;
        }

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
            itemsStack.Children.Clear();
            if (ItemsSource == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                var view = CreateItemView(item);
                view.BindingContext = item;
                var tap = new TapGestureRecognizer { CommandParameter = item };
                tap.Tapped += (sender, e) => SelectedItem = ((TappedEventArgs)e).Parameter;
                view.GestureRecognizers.Add(tap);
                itemsStack.Children.Add(view);
            }
            ShowSelection();
        }

        View CreateItemView(object item)
        {
            var content = ItemTemplate?.CreateContent();
            if (content is ViewCell cell)
            {
                return cell.View;
            }
            return content as View ?? new Label { Text = item?.ToString() };
        }

        void ShowSelection()
        {
            foreach (var view in itemsStack.Children)
            {
                view.BackgroundColor = Equals(view.BindingContext, SelectedItem) ? SelectedBackgroundColor : Color.Default;
            }
        }
    }
}
