/*
 * Adds four bindable properties to a ListView. Only IsSelectEnabled acts in this class: its
 * callback maps true to single selection and false to no selection. The fast-scroll flags and the
 * selected-row colour are only stored.
 */
using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// A ListView with the platform's fast-scroll settings and a selected-row colour;
    /// IsSelectEnabled false turns selection off.
    /// </summary>
    public class CustomeListView : ListView
    {
        #region "Properties and Data Bound properties"

        /// <summary>
        /// Both fast-scroll flags default to false.
        /// </summary>
        public static readonly BindableProperty FastScrollEnabledProperty =
            BindableProperty.Create<CustomeListView, bool>(p => p.FastScrollEnabled, false);

        public static readonly BindableProperty FastScrollVisibleProperty =
            BindableProperty.Create<CustomeListView, bool>(p => p.FastScrollVisible, false);

        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create<CustomeListView, Color>(p => p.SelectedBackgroundColor, Color.Default);

        /// <summary>
        /// The callback does not run for the default value of true, so a list that never sets
        /// IsSelectEnabled keeps whatever SelectionMode it already has. Setting SelectionMode
        /// directly can leave the two properties out of step until IsSelectEnabled next changes.
        /// </summary>
        public static readonly BindableProperty IsSelectEnabledProperty =
            BindableProperty.Create<CustomeListView, bool>(p => p.IsSelectEnabled, true,
                propertyChanged: (bindable, oldValue, newValue) =>
                    ((ListView)bindable).SelectionMode = newValue ? ListViewSelectionMode.Single : ListViewSelectionMode.None);

        public bool FastScrollEnabled
        {
            get { return (bool)GetValue(FastScrollEnabledProperty); }
            set { SetValue(FastScrollEnabledProperty, value); }
        }

        public bool FastScrollVisible
        {
            get { return (bool)GetValue(FastScrollVisibleProperty); }
            set { SetValue(FastScrollVisibleProperty, value); }
        }

        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }

        public bool IsSelectEnabled
        {
            get { return (bool)GetValue(IsSelectEnabledProperty); }
            set { SetValue(IsSelectEnabledProperty, value); }
        }

        #endregion
    }
}
