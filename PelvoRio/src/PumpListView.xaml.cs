/*
 * Shows a list of pump locations and, when one is picked, opens a route view for it inside
 * directionRouteStack. A selection first checks the network, then DrawSinglePoint fetches the
 * location by id and builds a NavigateToLocationVM from the bound PumpLocatorViewModel's ARVM.
 * OnTapped closes this panel and cancels any pending search. BackbuttonPressed sends back presses
 * to the open route view when the route stack is visible, and otherwise closes this panel.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using priroVel.Forms.Layout;
using priroVel.Forms.Network;
using Newtonsoft.Json;

namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PumpListView : NavigatingContentView
    {
 
        public PumpListView()
        {
            InitializeComponent();
        }

        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem back to null below raises this event again with a null item,
            // which this check ignores. The reset also lets the same row be picked a second time.
            if (e.SelectedItem == null || !(e.SelectedItem is PumpLocatorItems)) return;
            INetworkConnection network = DependencyService.Get<INetworkConnection>(DependencyFetchTarget.GlobalInstance);

            if (!network.CheckNetworkConnection())
            {
                App.Current.DisplayAlert("No Internet Connection", "You are not connected to the internet, please check your data connection.", "OK");
                (sender as ListView).SelectedItem = null;
                return;
            }

            DrawSinglePoint(e.SelectedItem as PumpLocatorItems);

            (sender as ListView).SelectedItem = null;

        }

        async void DrawSinglePoint(PumpLocatorItems item)
        {

            var VM = new NavigateToLocationVM((this.BindingContext as PumpLocatorViewModel).ARVM, item);
         // The location is fetched again by appending item.id to the URL. If the response is null
         // or the literal text "null", the view model is left as the constructor built it, and the
         // route is still drawn.
         var   response =  HttpConnection.GetstringData(Constants.UrlHelper(Constants.GETLOCATIONSBYID) + item.id);
            if (response != null && !response.Equals("null"))
            {
                var items = JsonConvert.DeserializeObject<List<PumpLocatorItems>>(response);
                // An empty result list shows an alert and returns before anything is added to the
                // route stack.
                if (items.Count > 0)
                {
                    VM.SelectedItem = items[0];
                }
                else
                {
                    App.Root.DisplayAlert(null, "Ther is problem in loading the station\n Please try again", "OK");
                    return;
                }
            }

            // Clearing first keeps at most one route view in the stack, so Children[0] in
            // BackbuttonPressed is always the current route.
            if (directionRouteStack.Children != null && directionRouteStack.Children.Count > 0)
                directionRouteStack.Children.Clear();

            DirectionRootView route = new DirectionRootView(VM);
            directionRouteStack.Children.Add(route);
            directionRouteStack.IsVisible = true;

            // Grows the stack to this view's full width and height over 250 ms.
            directionRouteStack.LayoutTo(new Rectangle(0, 0, this.Width, this.Height), 250, Easing.Linear);

          
        }

        void OnTapped(object sender, EventArgs e)
        {
            var VM = (this.BindingContext as PumpLocatorViewModel).ARVM;
            if (VM != null)
            {
                if (VM.cancelSearch != null)
                {
                    VM.cancelSearch.Cancel();
                    VM.ClearOldRoute();
                }
            }

            // LayoutTo is not awaited, so IsVisible is set to false at once rather than after the
            // animation.
            this.LayoutTo(new Rectangle(0, 0, this.Width, 0), 250, Easing.Linear);
            this.IsVisible = false;
            IsNavigated = false;

        }


        void OnTappedDisclaimer(object sender, EventArgs e)
        {
            App.Current.DisplayAlert("Disclaimer", "We have used our best endeavours to maintain up-to-date information on this site locator, however we cannot accept any responsibility or liability for any errors or omissions.", "OK");
        }

        public override void BackbuttonPressed()
        {
            base.BackbuttonPressed();
            // When a route is open, the back press goes only to that route view, and this panel
            // stays as it is.
            if (directionRouteStack.IsVisible)
            {
                //close the new direction view 

                var directionView = directionRouteStack.Children[0] as NavigatingContentView;
                if (directionView != null)
                {
                    directionView.BackbuttonPressed();
                }
            }
            else
            {
                // OnTapped never reads its sender, so passing stack here has no effect on what it
                // does.
                OnTapped(stack, new EventArgs());
            }
        }

      
    }
}
