/*
 * Builds one CustomRadioButton per ItemsSource item and keeps them in buttons, so a button's Id
 * equals both its list index and its position in Children. The selection is held in SelectedIndex,
 * and the buttons' Checked flags are kept in step with it. A tap that checks a button writes
 * SelectedIndex, and the SelectedIndex change handler then checks only that button. Text colour,
 * font size and width are copied to buttons when they are built, and pushed to existing buttons
 * when the properties change. Assigning ItemsSource again discards all buttons and builds new
 * ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// One CustomRadioButton per ItemsSource entry (Id = index). Exactly one is checked once
    /// SelectedIndex is set; a tap or SelectedIndex moves the choice and raises CheckedChanged
    /// with the checked button as sender and its index.
    /// </summary>
    public class BindableRadioGroup : StackLayout
    {
        #region "Properties and Data Bound properties"

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create<BindableRadioGroup, IEnumerable>(p => p.ItemsSource, null,
                propertyChanged: (bindable, oldValue, newValue) => ((BindableRadioGroup)bindable).BuildButtons());

        /// <summary>
        /// Default -1 means nothing is chosen. The property binds two-way, so a bound source sees
        /// taps. A value outside the button range unchecks every button and raises no
        /// CheckedChanged.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create<BindableRadioGroup, int>(p => p.SelectedIndex, -1, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((BindableRadioGroup)bindable).OnSelectedIndexChanged(newValue));

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create<BindableRadioGroup, Color>(p => p.TextColor, Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((BindableRadioGroup)bindable).buttons.ForEach(b => b.TextColor = newValue));

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create<BindableRadioGroup, double>(p => p.FontSize, -1d,
                propertyChanged: (bindable, oldValue, newValue) => ((BindableRadioGroup)bindable).buttons.ForEach(b => b.FontSize = newValue));

        public static readonly BindableProperty ButtonWidthProperty =
            BindableProperty.Create<BindableRadioGroup, double>(p => p.ButtonWidth, -1d,
                propertyChanged: (bindable, oldValue, newValue) => ((BindableRadioGroup)bindable).buttons.ForEach(b => b.WidthRequest = newValue));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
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

        public double ButtonWidth
        {
            get { return (double)GetValue(ButtonWidthProperty); }
            set { SetValue(ButtonWidthProperty, value); }
        }

        #endregion

        readonly List<CustomRadioButton> buttons = new List<CustomRadioButton>();

        public event EventHandler<int> CheckedChanged;

        /// <summary>
        /// Old buttons are unsubscribed before being dropped, so they can no longer write
        /// SelectedIndex.
        /// </summary>
        void BuildButtons()
        {
            foreach (var old in buttons)
            {
                old.CheckedChanged -= OnButtonCheckedChanged;
            }
            buttons.Clear();
            Children.Clear();
            if (ItemsSource == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                // Id is taken before Add, so the first item gets 0. For example, items A, B, C
                // with SelectedIndex 1 start with only B checked. Checked is set in the
                // initialiser, before the handler is attached, so building never writes
                // SelectedIndex or raises CheckedChanged. A null item gets null Text.
                var button = new CustomRadioButton
                {
                    Id = buttons.Count,
                    Text = item?.ToString(),
                    TextColor = TextColor,
                    FontSize = FontSize,
                    WidthRequest = ButtonWidth,
                    Checked = buttons.Count == SelectedIndex
                };
                button.CheckedChanged += OnButtonCheckedChanged;
                buttons.Add(button);
                Children.Add(button);
            }
        }

        /// <summary>
        /// Trace with button 0 checked and button 2 tapped: button 2 turns true, so SelectedIndex
        /// becomes 2. OnSelectedIndexChanged then unchecks button 0, whose false reaches this
        /// handler with Id 0 ≠ 2 and is ignored, and CheckedChanged is raised with button 2.
        /// </summary>
        void OnButtonCheckedChanged(object sender, bool isChecked)
        {
            var button = (CustomRadioButton)sender;
            if (isChecked)
            {
                SelectedIndex = button.Id;
            }
            else if (button.Id == SelectedIndex)
            {
                // A group keeps its choice: tapping the checked button does not clear it.
                button.Checked = true;
            }
        }

        void OnSelectedIndexChanged(int index)
        {
            // The buttons are updated before CheckedChanged is raised, so listeners see the new
            // state.
            buttons.ForEach(b => b.Checked = b.Id == index);
            if (index >= 0 && index < buttons.Count)
            {
                CheckedChanged?.Invoke(buttons[index], index);
            }
        }
    }
}
