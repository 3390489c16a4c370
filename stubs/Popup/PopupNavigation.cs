// Stand-in for Rg.Plugins.Popup's popup navigation: a popup stack, and what a popup renderer does on
// push and pop (the page joins the app's visual tree and appears; on pop it disappears and leaves).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    public static class PopupNavigation
    {
        static readonly List<PopupPage> stack = new List<PopupPage>();

        /// <summary>
        /// Shown popups, bottom first; the last one is on top.
        /// </summary>
        public static IReadOnlyList<PopupPage> PopupStack => stack;

        /// <summary>
        /// Raised after a popup joins the stack and before it appears, so a host can enable it.
        /// </summary>
        public static event Action<PopupPage> Pushed;

        /// <summary>
        /// Raised after a popup left the stack and disappeared.
        /// </summary>
        public static event Action<PopupPage> Popped;

        public static Task PushAsync(PopupPage page)
        {
            stack.Add(page);
            // Without a parent the popup would miss the application's resources and styles.
            page.Parent = Application.Current;
            Pushed?.Invoke(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Pops the top popup; with none shown nothing happens.
        /// </summary>
        public static Task PopAsync()
        {
            if (stack.Count > 0)
            {
                var page = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                page.SendDisappearing();
                Popped?.Invoke(page);
                page.Parent = null;
            }
            return Task.CompletedTask;
        }
    }

    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return PopupNavigation.PushAsync(page);
        }

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            return PopupNavigation.PopAsync();
        }
    }
}
