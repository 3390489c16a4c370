/*
 * Each item is wrapped in a WrappedSelection that adds an IsSelected flag. The wrappers are shown
 * in a ListView whose rows bind a label to a property of the item and a switch to the flag. The
 * switch binding is the only link between the screen and the flags: toggling a row writes
 * IsSelected, and GetSelection reads the flags at the moment it is called.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace PelvoRio.Views
{
    /// <summary>
    /// Lists items, each with a switch, and returns the switched-on ones.
    /// </summary>
    public class SelectMultipleBasePage<T> : ContentView
    {
        public class WrappedSelection : INotifyPropertyChanged
        {
            bool isSelected;
            public T Item { get; set; }
            /// <summary>
            /// The setter raises PropertyChanged on every set, even when the value is unchanged, so
            /// a switch bound to it follows changes made from code.
            /// </summary>
            public bool IsSelected
            {
                get { return isSelected; }
                set
                {
                    isSelected = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
                }
            }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        public List<WrappedSelection> WrappedItems { get; }

        public SelectMultipleBasePage(IEnumerable<T> items, string displayPath)
        {
            // The wrappers are built once, in the order of items. WrappedItems is a plain List, so
            // items added to it later do not appear in the ListView.
            WrappedItems = items.Select(item => new WrappedSelection { Item = item }).ToList();
            var template = new DataTemplate(() =>
            {
                var label = new Label { HorizontalOptions = LayoutOptions.FillAndExpand };
                // The row's binding context is the wrapper, so displayPath names a property of T.
                // For example, "Name" becomes the binding path "Item.Name".
                label.SetBinding(Label.TextProperty, "Item." + displayPath);
                var toggle = new Switch();
                toggle.SetBinding(Switch.IsToggledProperty, nameof(WrappedSelection.IsSelected));
                return new ViewCell { View = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { label, toggle } } };
            });
            Content = new ListView { ItemsSource = WrappedItems, ItemTemplate = template };
        }

        public List<T> GetSelection()
        {
            // Returns a new list in the original item order, or an empty list when no switch is
            // on.
            return WrappedItems.Where(w => w.IsSelected).Select(w => w.Item).ToList();
        }
    }
}
