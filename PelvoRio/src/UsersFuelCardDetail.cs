using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace PelvoRio
{
    /// <summary>
    /// One fuel card row of a user: CardType is the picked index into FuelList, the card types the
    /// picker shows. FuelList stays on the client; UserDetailsVM.SetFuelList fills it from the server.
    /// </summary>
    public class UsersFuelCardDetail : INotifyPropertyChanged
    {
        private List<FuelCards> _FuelList;

        public int CardType { get; set; }
        public string CardNumber { get; set; }
        public int cardIndex { get; set; }

        [JsonIgnore]
        public List<FuelCards> FuelList
        {
            get { return _FuelList; }
            set
            {
                _FuelList = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FuelList)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
