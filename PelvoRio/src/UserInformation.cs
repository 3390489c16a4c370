using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PelvoRio
{
    /// <summary>
    /// The signed-in or registering user, as the server sends and receives it. The names are the
    /// JSON keys. HaveFuelCard and UsersFuelCardDetails raise PropertyChanged for the card views'
    /// triggers.
    /// </summary>
    public class UserInformation : INotifyPropertyChanged
    {
        private bool _HaveFuelCard;
        private ObservableCollection<UsersFuelCardDetail> _UsersFuelCardDetails = new ObservableCollection<UsersFuelCardDetail>();

        public int ID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public string Company { get; set; }
        public string Phone { get; set; }
        public string Age { get; set; }
        public bool NewsLetter { get; set; }

        /// <summary>
        /// Comma-separated card type ids, e.g. "1,5".
        /// </summary>
        public string CardTypes { get; set; }

        /// <summary>
        /// Kept on the client; true once the server accepted the credentials.
        /// </summary>
        public bool IsLoggedin { get; set; }

        public bool HaveFuelCard
        {
            get { return _HaveFuelCard; }
            set
            {
                _HaveFuelCard = value;
                OnPropertyChanged(nameof(HaveFuelCard));
            }
        }

        public ObservableCollection<UsersFuelCardDetail> UsersFuelCardDetails
        {
            get { return _UsersFuelCardDetails; }
            set
            {
                _UsersFuelCardDetails = value;
                OnPropertyChanged(nameof(UsersFuelCardDetails));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
