using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StandInPhone;
using priroVel.Forms.Controls;
using Xamarin.Forms;
using Xunit;
using static PelvoRio.Tests.Harness;

namespace PelvoRio.Tests
{
    public class OffersNewsTests
    {
        /// <summary>
        /// Makes the page the selected tab and returns it; Single throws unless exactly one child
        /// has this type.
        /// </summary>
        static T Tab<T>(HomePage home) where T : Page
        {
            var page = home.Children.OfType<T>().Single();
            home.CurrentPage = page;
            return page;
        }

        static List<string> Categories(OffersPage page)
        {
            // The strip's content is expected to be a StackLayout whose children are bound to
            // OffersCategory items.
            var strip = (StackLayout)page.FindByName<HorizontalListView>("catgrylist").Content;
            return strip.Children.Select(view => ((OffersCategory)view.BindingContext).OfferCategoryName).ToList();
        }

        static void ChooseCategory(OffersPage page, string name)
        {
            var strip = (StackLayout)page.FindByName<HorizontalListView>("catgrylist").Content;
            Tap(strip.Children.First(view => ((OffersCategory)view.BindingContext).OfferCategoryName == name));
        }

        static List<string> OfferTitles(OffersPage page)
        {
            // Returns an empty list while the list has no source yet, so WaitUntil conditions can
            // poll before loading ends.
            return (page.FindByName<ListView>("listView").ItemsSource as IEnumerable<Offers>)?.Select(o => o.Title).ToList() ?? new List<string>();
        }

        /// <summary>The row's cell as the list's renderer would make it.</summary>
        static View Row(ListView list, int index)
        {
            // TemplatedItems creates the cell from the item template on request, which gives the
            // row's view without a renderer.
            return ((ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[index]).View;
        }

        static void OpenOffer(OffersPage page, string title)
        {
            var list = page.FindByName<ListView>("listView");
            // IndexOf returns -1 for an unknown title, and the row lookup then throws.
            var index = OfferTitles(page).IndexOf(title);
            Click(Descendant<Button>(Row(list, index), b => b.Text == "view details"));
        }

        [Fact]
        public void OffersTabListsCategoriesAndTheOffersOfTheChosenOne()
        {
            Start();
            var page = Tab<OffersPage>(LogIn());
            // Waits for both loads: four categories, and five offers under All.
            WaitUntil(() => Categories(page).Count == 4 && OfferTitles(page).Count == 5);
            Assert.Equal(new[] { "All", "Fuel", "Vehicle Care", "Food & Drink" }, Categories(page));
            Assert.True(page.FindByName<SearchBar>("SearchBar").IsVisible);

            var forward = page.FindByName<Button>("fwdArrow");
            var back = page.FindByName<Button>("backwordArrow");
            // Scrolling the strip forward swaps which arrow shows, and scrolling back swaps them
            // again.
            Click(forward);
            WaitUntil(() => back.IsVisible && !forward.IsVisible);
            Click(back);
            WaitUntil(() => forward.IsVisible && !back.IsVisible);

            ChooseCategory(page, "Vehicle Care");
            // Choosing a category narrows the list and hides the search bar, which shows only
            // under All.
            WaitUntil(() => OfferTitles(page).SequenceEqual(new[] { "Half price car wash", "Free tyre check" }));
            Assert.False(page.FindByName<SearchBar>("SearchBar").IsVisible);
        }

        [Fact]
        public void SearchingListsTheMatchingOffersInAllOnly()
        {
            Start();
            var page = Tab<OffersPage>(LogIn());
            var bar = page.FindByName<SearchBar>("SearchBar");
            // The empty-list message is found up front; later steps check only its visibility.
            var none = Descendant<Label>(page, l => l.Text == "Sorry, there are no offers in this category.");
            WaitUntil(() => OfferTitles(page).Count == 5);

            bar.Text = "nothing like this";
            WaitUntil(() => OfferTitles(page).Count == 0 && none.IsVisible);
            bar.Text = "coffee";
            WaitUntil(() => OfferTitles(page).SequenceEqual(new[] { "Free coffee with a full tank" }) && !none.IsVisible);

            ChooseCategory(page, "Fuel");
            WaitUntil(() => OfferTitles(page).Count == 2 && !bar.IsVisible);
            ChooseCategory(page, "All");
            WaitUntil(() => OfferTitles(page).Count == 5 && bar.IsVisible);

            // Points the app's API address at a port the stub does not use, so any reload fails.
            // Clearing the search must then keep the four categories already shown. The finally
            // block restores the address for later tests.
            Environment.SetEnvironmentVariable("PELVORIO_API", "http://127.0.0.1:9/");
            try
            {
                bar.Text = "";
                Settle();
                Assert.Equal(4, Categories(page).Count);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PELVORIO_API", ApiBase);
            }
        }

        [Fact]
        public void DetailsShowTheOfferAndClaimNowOpensItsLinkOnlyWhenItHasOne()
        {
            Start();
            var page = Tab<OffersPage>(LogIn());
            var details = page.FindByName<ScrollView>("viewDetails");
            var claim = page.FindByName<Button>("clameNowBtn");
            WaitUntil(() => OfferTitles(page).Count == 5);

            OpenOffer(page, "2p off per litre on diesel");
            // Opening details hides the list. This offer has a link, so Claim Now is enabled and
            // opens it.
            Assert.True(details.IsVisible);
            Assert.False(page.FindByName<ListView>("listView").IsVisible);
            Assert.Contains("save 2p per litre on diesel", Descendant<HtmlLabel>(details).Text);
            Assert.True(claim.IsEnabled);
            Click(claim);
            Assert.Contains("https://www.pelvorio.example/offers/101", Phone.OpenedUris);

            Click(page.FindByName<Button>("backButton"));
            Assert.False(details.IsVisible);
            Assert.True(page.FindByName<ListView>("listView").IsVisible);
            ChooseCategory(page, "Fuel");
            WaitUntil(() => OfferTitles(page).Count == 2 && !page.FindByName<SearchBar>("SearchBar").IsVisible);
            // This Fuel offer has no link, so Claim Now stays disabled.
            OpenOffer(page, "Double points on AdBlue");
            Assert.False(claim.IsEnabled);
            // The converter passes a null offer content through as null.
            Assert.Null(new OfferContentConverter().Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void AnOffersPushOpensThatOffersDetails()
        {
            Start();
            var home = LogIn();
            // Sets the push hand-off after login and before the tab is shown. The tab must then
            // open offer 103 and clear OffersId.
            HomeViewModel.strTitle = "newofferText";
            HomeViewModel.OffersId = "103";
            var page = Tab<OffersPage>(home);
            var details = page.FindByName<ScrollView>("viewDetails");
            WaitUntil(() => details.IsVisible);
            Assert.Equal("Half price car wash", ((Offers)page.FindByName<Grid>("viewDetailsGrid").BindingContext).Title);
            Assert.Contains("Monday to Friday", Descendant<HtmlLabel>(details).Text);
            Assert.True(string.IsNullOrEmpty(HomeViewModel.OffersId));
        }

        [Fact]
        public void NewsTabListsTheArticlesAndDetailsShowTheArticleWithLinksOpenedOutside()
        {
            Start();
            var home = LogIn();
            var page = home.Children.OfType<NewsPage>().Single();
            var list = page.FindByName<ListView>("newsListView");
            var spinner = Descendant<ActivityIndicator>(page);
            var spinnerShown = false;
            // Subscribed before the tab is selected, so a spinner shown only during loading is
            // still caught; the |= keeps the flag true once it has been seen.
            spinner.PropertyChanged += (s, e) => spinnerShown |= spinner.IsVisible;
            Tab<NewsPage>(home);
            WaitUntil(() => (list.ItemsSource as IEnumerable<News>)?.Count() == 3 && !spinner.IsVisible);
            Assert.True(spinnerShown);

            var row = Row(list, 0);
            // Raises the cell's appearing event, as scrolling it into view would, before the row's
            // content is checked.
            list.SendCellAppearing(((ITemplatedItemsView<Cell>)list).TemplatedItems[0]);
            Assert.Equal("New truckstop opens at Wolvey", Descendant<Label>(row).Text);
            Assert.Contains("news-wolvey.png", ((HtmlWebViewSource)Descendant<WebView>(row).Source).Html);

            Click(Descendant<Button>(row, b => b.Text == "read more"));
            var web = page.FindByName<WebView>("webview");
            Assert.True(web.IsVisible);
            Assert.False(list.IsVisible);
            Assert.Equal("New truckstop opens at Wolvey", page.FindByName<Label>("viewDetails").Text);
            Assert.Contains("open around the clock", ((HtmlWebViewSource)web.Source).Html);

            // Two navigations start from the article. The ordinary link is cancelled and opened
            // outside the app, while the YouTube link stays in the web view, so only one URI is
            // recorded.
            var outside = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, "https://www.pelvorio.example/more");
            var video = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, "https://www.youtube.com/watch?v=1");
            ((IWebViewController)web).SendNavigating(outside);
            ((IWebViewController)web).SendNavigating(video);
            Assert.True(outside.Cancel);
            Assert.False(video.Cancel);
            Assert.Equal(new[] { "https://www.pelvorio.example/more" }, Phone.OpenedUris);

            Click(page.FindByName<Button>("backButton"));
            Assert.True(list.IsVisible);
            Assert.False(web.IsVisible);
        }

        [Fact]
        public void ANewsPushOpensItsArticle()
        {
            Start();
            var home = LogIn();
            HomeViewModel.strTitle = "newsOfferText";
            // For a news push, OffersId carries the article's URL; the tab must open that article
            // and clear strTitle.
            HomeViewModel.OffersId = "https://www.pelvorio.example/news/lpg";
            var page = Tab<NewsPage>(home);
            var web = page.FindByName<WebView>("webview");
            WaitUntil(() => web.IsVisible);
            Assert.Equal("LPG now at more stations", page.FindByName<Label>("viewDetails").Text);
            Assert.Contains("<li>Salcey</li>", ((HtmlWebViewSource)web.Source).Html);
            Assert.Equal(string.Empty, HomeViewModel.strTitle);
        }
    }
}
