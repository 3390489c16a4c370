/*
 * Fetches the full news list through the app's shared API client and exposes it as a bindable
 * collection, plus a flag the view can bind to while a fetch runs. Refresh starts the load without
 * waiting for it. The notification path fetches the same list again and picks the item whose Link
 * matches.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelvoRio {
    public class NewsViewModel : BaseViewModel {

        #region --Private/Global variable--
        private ObservableCollection<News> newsList;
        #endregion --Private/Global variable--

        #region --Public/Properties variable--
        /// <summary>
        /// The setter raises the change notice only when a whole new collection is assigned, which
        /// is how LoadNews replaces the list.
        /// </summary>
        public ObservableCollection<News> NewsList {
            get { return newsList; }
            set {
                newsList = value; OnPropertyChanged(nameof(NewsList));
            }
        }

        private bool _IsNewsLoading;

        private News _SelectedNews;

        public News SelectedNews { get { return _SelectedNews; } set { _SelectedNews = value; OnPropertyChanged(nameof(SelectedNews)); } }
        public bool IsNewsLoading { get { return _IsNewsLoading; } set { _IsNewsLoading = value; OnPropertyChanged(nameof(IsNewsLoading)); } }

        #endregion --Public/Properties variable--

        #region --Constructor--
        public NewsViewModel() {
        }
        #endregion --Constructor--

        #region --Methods--

        public override void Refresh() {
            base.Refresh();
            LoadNews();
        }

        /// <summary>
        /// Async void, so callers cannot await it or observe its errors. Any exception only clears
        /// the loading flag, and a null result keeps the previous list.
        /// </summary>
        internal async void LoadNews() {
            try {
                IsNewsLoading = true;
                var newsList = await App.PelvoRioAPI.GetNews(Constants.UrlHelper(Constants.GETALLNEWS));
                if (newsList != null) {
                    NewsList = new ObservableCollection<News>(newsList);
                }
                IsNewsLoading = false;
            } catch (Exception) {
                IsNewsLoading = false;
            }
        }

        /// <summary>
        /// Refetches the whole list instead of searching the current one, so it also refreshes
        /// NewsList. It returns null when the fetch gives null or when no item's Link equals
        /// newsLink exactly.
        /// </summary>
        public async Task<News> LoadNewsDetailsFromNoti(string newsLink) {
            News news = null;
            var newsList = await App.PelvoRioAPI.GetNews(Constants.UrlHelper(Constants.GETALLNEWS));
            if (newsList != null) {
                NewsList = new ObservableCollection<News>(newsList);
                news = NewsList.Where(X => X.Link == newsLink).FirstOrDefault();
            }
            return news;
        }
        #endregion --Methods--
    }
}
