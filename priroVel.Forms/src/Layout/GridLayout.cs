/*
 * Lays out the items of a bound source as fixed-height tiles in a grid, filling each row from left
 * to right before moving down. Setting ItemsSource runs the static change handler, which rebuilds
 * every tile and, for observable collections, subscribes so that added or removed items trigger a
 * full rebuild. Each tile comes from ItemTemplate, is bound to its item, and gets a single-tap
 * recognizer that sets SelectedItem and raises ItemSelected. Row count comes from MaxColumns and
 * row height from TileHeight, both read when tiles are built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace priroVel.Forms.Layout
{
    public partial class GridLayout : Grid
    {
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public int MaxColumns
        {
            get
            {
                return _maxColumns;
            }
            set
            {
                _maxColumns = value;
            }
        }
        
        private int _maxColumns = 2;
        
        public double TileHeight
        {
            get { return (double)GetValue(TileHeightProperty); }
            set { SetValue(TileHeightProperty, value); }
        }
        
        public DataTemplate ItemTemplate { get; set; } = new DataTemplate(typeof(TypeTemplate));
        
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        
        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create<GridLayout, object>(p => p.CommandParameter, null, BindingMode.TwoWay);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create<GridLayout, ICommand>(p => p.Command, null, BindingMode.TwoWay);
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create<GridLayout, IEnumerable<object>>(p => p.ItemsSource, null, BindingMode.TwoWay, propertyChanged: OnItemsSourcePropertyChanged);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create<GridLayout, object>(p => p.SelectedItem, null, BindingMode.TwoWay);
        /// <summary>
        /// The default of 90 becomes the absolute height of every row added in BuildTiles.
        /// </summary>
        public static readonly BindableProperty TileHeightProperty = BindableProperty.Create<GridLayout, double>(p => p.TileHeight, 90, BindingMode.TwoWay);
        
        public GridLayout()
        {
            InitializeComponent();
            // Field initializers run before this body, so the loop always sees MaxColumns as 2 and
            // adds two columns, whatever is assigned to MaxColumns afterwards.
            for (int i = 0; i < MaxColumns; i++)
            {
                ColumnDefinitions.Add(new ColumnDefinition());
            }
        }

        /// <summary>
        /// The subscription is made on the new collection only, and the grid is captured by the
        /// handler, so later changes to that collection keep rebuilding this grid.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(BindableObject bindable, IEnumerable oldValue, IEnumerable newValue)
        {
            var grid = (GridLayout)bindable;
            if (newValue is INotifyCollectionChanged notifyCollectionChanged)
            {
                notifyCollectionChanged.CollectionChanged += (sender, args) =>
                {
                    // An emptied source clears the tiles and returns early; row definitions from
                    // the previous build are left in place.
                    if (grid != null && grid.ItemsSource.Count() == 0)
                    {
                        grid.Children?.Clear();
                        return;
                    }
                    
                    if (args.NewItems != null)
                    {
                        foreach (var item in args.NewItems)
                        {
                            grid.BuildTile(item);
                            // Every added item leads to a full rebuild from the current
                            // ItemsSource, so tile positions always follow the collection's order.
                            grid.BuildTiles(grid.ItemsSource);
                        }
                    }

                    if (args.OldItems != null)
                    {
                        foreach (var item in args.OldItems)
                        {
                            // Removals also clear and rebuild the whole grid rather than removing
                            // single tiles.
                            grid.Children?.Clear();
                            grid.BuildTiles(grid.ItemsSource);
                        }
                    }
                };
            }
            
            grid.BuildTiles(newValue);
        }
        
        /// <summary>
        /// Clears all tiles and rows, then places each item by its index: column is the remainder
        /// and row the quotient of the index divided by MaxColumns.
        /// </summary>
        public void BuildTiles(IEnumerable Tiles)
        {
            try
            {
                var tiles = Tiles as IEnumerable<object>;
                
                Children?.Clear();
                
                RowDefinitions?.Clear();
                // An existing IList is reused for indexed access and Count; any other sequence is
                // copied once into a list.
                var tilesList = tiles as IList ?? tiles.ToList();
                // For example, 5 tiles with 2 columns give Math.Ceiling(2.5) = 3 rows.
                var rowsCount = Math.Ceiling(tilesList.Count / (float)MaxColumns);
                
                for (int i = 0; i < rowsCount; i++)
                {
                    RowDefinitions?.Add(new RowDefinition()
                    {
                        Height = TileHeight
                    });
                }

                for (int i = 0; i < tilesList.Count; i++)
                {
                    // For example, index 3 with 2 columns goes to column 1, row 1.
                    var column = i % MaxColumns;
                    var row = (int)Math.Floor(i / (float)MaxColumns);
                    var element = BuildTile(tilesList[i]);
                    
                    Children?.Add(element, column, row);
                }
            }
            catch (Exception exception)
            {
            }
        }

        private Xamarin.Forms.Layout BuildTile(object item)
        {
            // ItemTemplate must produce a Layout; the cast fails for any other view type.
            var tile = (Xamarin.Forms.Layout)ItemTemplate.CreateContent();
            tile.BindingContext = item;
            tile.InputTransparent = false;
            var tap = new TapGestureRecognizer
            {
                CommandParameter = item,
                NumberOfTapsRequired = 1
            };
            tap.Tapped += (sender, e) =>
            {
                // The parameter is the bound item itself, since the recognizer's CommandParameter
                // was set to it.
                SelectedItem = (e as TappedEventArgs).Parameter;
                ItemSelected?.Invoke(sender, new SelectedItemChangedEventArgs(SelectedItem));
            };
            
            tile?.GestureRecognizers.Add(tap);
            return tile;
        }
    }
}
