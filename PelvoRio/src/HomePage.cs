/*
 * Adds the five tabs and three toolbar items, then hands the page itself to HomeViewModel. It
 * raises its own events before and after a tab switch.
 */
using System;
using priroVel.Forms.Pages;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Tabbed home: 0 pump locator, 1 offers, 2 news, 3 settings, 4 contact, with the toolbar
    /// items that HomeViewModel.ToolbarItemCommand handles.
    /// </summary>
    public class HomePage : TabbedPage
    {
        public event Action CurrentPageChanging;
        /// <summary>
        /// This hides the base event. Only subscribers that reach it through the HomePage type get
        /// this parameterless event.
        /// </summary>
        public new event Action CurrentPageChanged;

        public HomePage()
        {
            Children.Add(new PumplocatorPage { Title = "Pump Locator" });
            Children.Add(new OffersPage { Title = "Offers" });
            Children.Add(new NewsPage { Title = "News" });
            Children.Add(new ProfileSettingsPage { Title = "Settings" });
            Children.Add(new ContactUsPage { Title = "Contact" });
            // Each item passes its own text as CommandParameter, so the one command tells the
            // items apart by these three strings.
            foreach (var name in new[] { "NearestPump", "Notification", "Logout" })
            {
                var item = new ToolbarItem { Text = name, CommandParameter = name };
                item.SetBinding(MenuItem.CommandProperty, nameof(HomeViewModel.ToolbarItemCommand));
                ToolbarItems.Add(item);
            }
            // Set last, after the tabs and toolbar items exist, so the view model's constructor
            // can reach them.
            BindingContext = new HomeViewModel(this);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // The title tap is reset only when the page sits in a CustomNavigationPage.
            if (Parent is CustomNavigationPage)
            {
                (BindingContext as HomeViewModel).ResetTapOnTitle();
            }
        }

        protected override void OnPropertyChanging(string propertyName = null)
        {
            base.OnPropertyChanging(propertyName);
            if (propertyName == nameof(CurrentPage))
            {
                // Raised before CurrentPage changes, so handlers still see the old tab.
                CurrentPageChanging?.Invoke();
            }
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            // Raised after the base handling, when CurrentPage already holds the new tab.
            CurrentPageChanged?.Invoke();
        }
    }
}
