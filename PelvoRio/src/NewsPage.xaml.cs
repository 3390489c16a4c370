/*
 * Shows a list of news items and switches in place to a detail view that renders the chosen item's
 * HTML content in a web view. A detail view can be opened either by a list button or on appearing,
 * when HomeViewModel's static strTitle and OffersId ask for a specific item. The view model's
 * NewsList change notification feeds the list's ItemsSource. A route panel,
 * childdirectionRouteStack, can sit over the page, and the back button closes it first, then the
 * detail view, before leaving the page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using priroVel.Forms.Controls;
using PelvoRio.Interface;
namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPage : CustomPage
    {
        /// <summary>
        /// Created once in the constructor and kept for the page's lifetime; also the
        /// BindingContext.
        /// </summary>
        NewsViewModel nvm;

        public NewsPage()
        {
            InitializeComponent();
            nvm = new NewsViewModel();
            BindingContext = nvm;
            nvm.PropertyChanged += Nvm_PropertyChanged;

            newsListView.ItemAppearing += NewsListView_ItemAppearing;
            newsListView.ItemDisappearing += NewsListView_ItemAppearing;

            // Links tapped inside the rendered content open outside the app, while YouTube URLs
            // load in place. The in-page navigation is cancelled whether or not opening the URL
            // succeeds.
            webview.Navigating += (s, e) =>
            {
                // intercept http navigation activity, except youtube
                if (e.Url.StartsWith("http") && !e.Url.ToLower().Contains("youtube"))
                {
                    try
                    {
                        Device.OpenUri(new Uri(e.Url));
                    }
                    catch (Exception)
                    {
                    }
                    e.Cancel = true;
                }
            };
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IAnalytics>().LogViews("NewsPage");

            // Reloads the list on every appearance, before any pending notification request is
            // handled.
            nvm.Refresh();
            // Only the "newsOfferText" marker triggers loading a single item, by the id left in
            // HomeViewModel.OffersId.
            if (!string.IsNullOrEmpty(HomeViewModel.strTitle) && HomeViewModel.strTitle == "newsOfferText")
            {
               var news = await nvm.LoadNewsDetailsFromNoti(HomeViewModel.OffersId);
               if (news != null)
                {
                    if (nvm.NewsList != null)
                    {
                        DependencyService.Get<IAnalytics>().LogViews("NewsDetailsClicked");
                        var htmlSource = new HtmlWebViewSource();
                        viewDetails.Text = news.Title;

                        if (Device.RuntimePlatform == "iOS")
                        {
                            //fix to display right width
                            var html = "<div style=\"font-family:helvetica neue;font-size:14px;color:#999999;background-color=transparent;width=" + this.Width.ToString() + "\">";
                            html += news.Content;
                            html += "</div>";
                            htmlSource.Html = html;
                        }
                        else
                        {
                            var html = "<div style=\"font-size:16px;color:#999999;background-color=transparent;\">";
                            html += news.Content;
                            html += "</div>";
                            htmlSource.Html = html;
                        }
                        webview.Source = htmlSource;
                        newsListView.IsVisible = false;
                        viewDetails.IsVisible = true;
                        webview.IsVisible = true;
                        FadeView(true);
                        backButton.IsVisible = true;
                    }
                    // The markers are cleared only after an item was found, so a failed lookup is
                    // retried on the next appearance.
                    HomeViewModel.strTitle = string.Empty;
                    HomeViewModel.OffersId = string.Empty;
                }
            }
        }

        void Nvm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NewsList")
            {
                // Rebinds the whole collection whenever the view model replaces it; other property
                // changes are ignored.
                newsListView.ItemsSource = nvm.NewsList;
            }
        }

        void Handle_ViewDetails_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IAnalytics>().LogViews("NewsDetailsClicked");

            // Assumes the sender is a Button whose CommandParameter holds the News item for that
            // row.
            var news = (sender as Button).CommandParameter as News;
            var htmlSource = new HtmlWebViewSource();
            viewDetails.Text = news.Title;

            if (Device.RuntimePlatform == "iOS")
            {
                var html = "<div style=\"font-family:helvetica neue;font-size:14px;color:#999999;background-color=transparent;width=" + this.Width.ToString() + "\">";
                html += news.Content;
                html += "</div>";
                htmlSource.Html = html;
            }
            else
            {
                var html = "<div style=\"font-size:16px;color:#999999;background-color=transparent;\">";
                html += news.Content;
                html += "</div>";
                htmlSource.Html = html;
            }
            webview.Source = htmlSource;
            newsListView.IsVisible = false;
            viewDetails.IsVisible = true;
            webview.IsVisible = true;
            FadeView(true);
            backButton.IsVisible = true;
        }

        /// <summary>
        /// Restores the list state, undoing the visibility changes made when a detail view opens.
        /// </summary>
        public void Handle_BackBtnClicked(object sender, EventArgs e)
        {
            newsListView.IsVisible = true;
            viewDetails.IsVisible = false;
            webview.IsVisible = false;
            newsListView.IsVisible = true;
            backButton.IsVisible = false;
            FadeView(false);
        }

        bool FadeView(bool showLayout)
        {
            return true;
        }

        protected override bool OnBackButtonPressed()
        {
            // Priority order: the route panel is closed first, then the detail view, and only then
            // does the page itself handle back.
            if (childdirectionRouteStack.IsVisible == true)
            {
                if (this.DirectionRoute != null)
                {
                    this.DirectionRoute.BackbuttonPressed();
                }
                return true;
            }
            
            if (viewDetails.IsVisible == true)
            {
                Handle_BackBtnClicked(backButton, new EventArgs());
                return true;
            }
            return base.OnBackButtonPressed();
        }

        public async override Task<DirectionRootView> DrawSinglePoint(Geolocator.Abstractions.Position fromPos = null, string fromplace = "")
        {
            var item = await base.DrawSinglePoint(fromPos, fromplace);
            if (item == null)
            {
                return null;
            }

            // Clears earlier children so the panel holds just the newest route view.
            if (childdirectionRouteStack.Children != null && childdirectionRouteStack.Children.Count > 0)
            {
                childdirectionRouteStack.Children.Clear();
            }

            childdirectionRouteStack.Children.Add(item);
            childdirectionRouteStack.IsVisible = true;
            // Animates the panel to fill the whole page over 250 ms.
            childdirectionRouteStack.LayoutTo(new Rectangle(0, 0, this.Width, this.Height), 250, Easing.Linear);

            return item;
        }

        void NewsListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            News news = e.Item as News;
            // Content ends unchanged, but its setter runs twice, first with null and then with the
            // saved value, each time a row appears or disappears.
            string savedContent = news.Content;
            news.Content = null;
            news.Content = savedContent;
        }

        public override void RefreshPage(bool showToast)
        {
            base.RefreshPage(showToast);

            // With the panel hidden, the following back call skips the route branch and either
            // closes an open detail view or falls through to the base handling.
            childdirectionRouteStack.IsVisible = false;
            this.OnBackButtonPressed();

            ShowToastMessage = true;
        }
    }
}
