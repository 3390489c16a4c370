/*
 * Builds the list in the constructor and writes the choice back when the popup goes away, so
 * PumpCards round-trips as a comma-separated ID string: cards with IDs 3 and 7 are stored as "3,7"
 * and read back by splitting on commas. Any closing saves the ticks, not only Done.
 */
using System.Collections.Generic;
using System.Linq;
using PelvoRio.Views;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Popup for choosing the fuel cards a station search must accept; the cards already chosen
    /// (AddRouteViewModel.PumpCards) start selected.
    /// </summary>
    public class CardTypePopup : PopupPage
    {
        readonly AddRouteViewModel addRouteViewModel;
        readonly ContentView listHolder = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };

        public SelectMultipleBasePage<FuelCards> SelecteMultiPage { get; private set; }

        public bool IsRefreshed { get; set; }

        public CardTypePopup(AddRouteViewModel addRouteViewModel)
        {
            this.addRouteViewModel = addRouteViewModel;
            var done = new Button { Text = "Done" };
            done.Clicked += async (sender, e) => await Navigation.PopPopupAsync();
            Content = new Frame { Content = new StackLayout { Children = { listHolder, done } } };
            SetMultipleSelectList();
        }

        public void SetMultipleSelectList()
        {
            // A null PumpCards counts as empty. Splitting "" gives one empty entry.
            var chosen = (addRouteViewModel.PumpCards ?? "").Split(',');
            SelecteMultiPage = new SelectMultipleBasePage<FuelCards>(addRouteViewModel.FuelCardsList ?? new List<FuelCards>(), nameof(FuelCards.CardName));
            foreach (var wrapped in SelecteMultiPage.WrappedItems)
            {
                // IDs are matched as exact text, so a stored " 7" with a space would not
                // pre-select card 7.
                wrapped.IsSelected = chosen.Contains(wrapped.Item.ID.ToString());
            }
            // Calling this again rebuilds the list from the current PumpCards and drops ticks that
            // were never saved.
            listHolder.Content = SelecteMultiPage;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // With no cards ticked, PumpCards becomes "". Two cards give the caption "Selected
            // Fuel Cards (2)".
            addRouteViewModel.PumpCards = string.Join(",", SelecteMultiPage.GetSelection().Select(card => card.ID));
            addRouteViewModel.SelectedCards = "Selected Fuel Cards (" + SelecteMultiPage.GetSelection().Count + ")";
        }
    }
}
