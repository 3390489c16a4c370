/*
 * Checks the hardware back button on root pages. A first press shows the exit hint toast and keeps
 * the page. A second quick press leaves the app, which Phone.AppLeft counts. An open overlay
 * closes on a press before the hint can show. Settle(400) comes before each press that must count
 * as a first press.
 */
using System.Collections.Generic;
using System.Linq;
using StandInPhone;
using Xamarin.Forms;
using Xunit;
using static PelvoRio.Tests.Harness;

namespace PelvoRio.Tests
{
    public class BackButtonTests
    {
        /// <summary>
        /// The toasts are matched against this exact text.
        /// </summary>
        const string Hint = "Press Twice to Exit activity";

        [Fact]
        public void OnLoginPageASinglePressShowsTheHintAndAQuickSecondPressLeaves()
        {
            Start();
            var login = Phone.ShownPage();
            Settle(400);
            Phone.Back();
            Assert.True(HasToast(Hint));
            Assert.Same(login, Phone.ShownPage());
            Assert.Equal(0, Phone.AppLeft);
            Phone.Back();
            Assert.Equal(1, Phone.AppLeft);
        }

        [Fact]
        public void OnTheOffersTabBackClosesTheDetailsFirstThenNeedsTwoQuickPresses()
        {
            Start();
            var home = LogIn();
            var page = (OffersPage)home.Children[1];
            home.CurrentPage = page;
            var list = page.FindByName<ListView>("listView");
            // The offers list loads asynchronously; the test waits for all five offers the server
            // returns.
            WaitUntil(() => (list.ItemsSource as IEnumerable<Offers>)?.Count() == 5);
            var row = ((ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[0]).View;
            Click(Descendant<Button>(row, b => b.Text == "view details"));
            var details = page.FindByName<ScrollView>("viewDetails");
            Assert.True(details.IsVisible);

            Settle(400);
            // This press closes the details and shows no hint. Only the next press, on the bare
            // tab, brings up the hint, and the press after that leaves.
            Phone.Back();
            Assert.False(details.IsVisible);
            Assert.False(HasToast(Hint));
            Settle(400);
            Phone.Back();
            Assert.True(HasToast(Hint));
            Assert.Same(page, Phone.ShownPage());
            Phone.Back();
            Assert.Equal(1, Phone.AppLeft);
        }
    }
}
