using System.ComponentModel;

namespace PelvoRio
{
    /// <summary>
    /// A notification as sent to one user, with that user's read flag. IsNotificationRead raises
    /// PropertyChanged so the list marks the row read at once.
    /// </summary>
    public class NotificationRoot : INotifyPropertyChanged
    {
        private bool _IsNotificationRead;

        public int NotificationId { get; set; }
        public int UserId { get; set; }
        public Notification Notification { get; set; }

        public bool IsNotificationRead
        {
            get { return _IsNotificationRead; }
            set
            {
                _IsNotificationRead = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsNotificationRead)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
