using System.ComponentModel;

namespace PelvoRio
{
    /// <summary>
    /// One news article. Content is HTML and raises PropertyChanged, so setting it again redraws
    /// the row's picture.
    /// </summary>
    public class News : INotifyPropertyChanged
    {
        private string _Content;

        public string Title { get; set; }
        public string ShortDesc { get; set; }
        public string Link { get; set; }

        public string Content
        {
            get { return _Content; }
            set
            {
                _Content = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Content)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
