/*
 * Loads the fuel card list from the API at construction and exposes it as an observable collection
 * for binding.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace PelvoRio
{
    public class FuelCardViewModel : BaseViewModel
    {
        ObservableCollection<FuelCards> fuelCardsList;

        public ObservableCollection<FuelCards> FuelCardsList
        {
            get
            {
                return fuelCardsList;

            }
            set
            {
                fuelCardsList = value;
                OnPropertyChanged(nameof(FuelCardsList));
            }
        }

        public FuelCardViewModel()
        {
            LoadCards();
        }
        /// <summary>
        /// Load cards in View by calling API
        /// obseravable list is created 
        /// </summary>
        internal async void LoadCards()
        {
            // LoadCards is async void, so the constructor returns before the list arrives and
            // callers cannot await it. A null reply leaves FuelCardsList null.
            List<FuelCards> data = await App.PelvoRioAPI.GetCards(Constants.UrlHelper(Constants.CARDTYPES));
            if (data != null)
            {
                FuelCardsList = new ObservableCollection<FuelCards>(data);
            }
        }
    }
}
