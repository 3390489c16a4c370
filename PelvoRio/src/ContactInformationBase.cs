/*
 * Each setter stores the value and raises PropertyChanged with the property's name, even when the
 * value is unchanged.
 */
using System.ComponentModel;

namespace PelvoRio
{
    /// <summary>
    /// Contact fields shared by the contact forms; every change is raised for the bound entries.
    /// </summary>
    public class ContactInformationBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Fields start as "" rather than null, so bound entries and validators read empty text
        /// before anything is typed.
        /// </summary>
        private string _Name = string.Empty;
        private string _Email = string.Empty;
        private string _Telephone = string.Empty;

        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Email
        {
            get { return _Email; }
            set
            {
                _Email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string Telephone
        {
            get { return _Telephone; }
            set
            {
                _Telephone = value;
                OnPropertyChanged(nameof(Telephone));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected so derived forms can raise changes for their own properties. With no
        /// subscriber, nothing happens.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
