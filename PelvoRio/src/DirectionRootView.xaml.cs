/*
 * Shows a route to a chosen location on a map, with a segment control switching between a
 * directions grid and an address panel. The constructor centers the map on the view model's start
 * position, then refits it to the route's bounds once the route reports it is calculated. Closing
 * or pressing back clears the view model, empties the hosting StackLayout and hides it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelvoRio.Interface;
using TK.CustomMap;
using TK.CustomMap.Overlays;
using priroVel.Forms.Layout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvoRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectionRootView : NavigatingContentView
    {
        NavigateToLocationVM Vm;
        public DirectionRootView(NavigateToLocationVM vm)
        {
            InitializeComponent();
            Vm = vm;
            // Segment indices follow this semicolon-separated order: 0 is Direction and 1 is
            // Address, so the view opens on the address panel.
            segment.SegmentsItems = "Direction;Address";
            segment.SelectedSegment = 1;
            IsNavigated = true;
            DependencyService.Get<IAnalytics>().LogViews("DirectionRootView");
			var position= new TK.CustomMap.Position(Vm.FromPos.Latitude, vm.FromPos.Longitude);
			try
            {
                // Shows five miles around the start point until the route fit below replaces this
                // region.
                mapView.MoveToMapRegion(TK.CustomMap.MapSpan.FromCenterAndRadius(position,Distance.FromMiles(5)),false);
            }
            catch(Exception)
            {
                
            }
            vm.Route.PropertyChanged += async (sender, e) => 
            {  
                // Only a change to IsCalculated triggers a refit; other route property changes are
                // ignored.
                if(e.PropertyName == nameof(vm.Route.IsCalculated))
                {
                    var s = sender as TKRoute;
                    if(s!=null)
                    {
                        // A short pause, then the fit runs on the route's bounds.
                        await Task.Delay(100);
                        mapView.FitToMapRegions(new List<MapSpan>() { s.Bounds }, false, 0);
                    }
                }
            };
            BindingContext = vm;
        }

        void OnTapped(object sender, EventArgs e)
        {
            (BindingContext as NavigateToLocationVM).ClearAll();
            // Expects this view to sit directly in a StackLayout; clearing its children removes
            // this view as well.
            StackLayout stack = Parent as StackLayout;
            stack.Children.Clear();
            stack.IsVisible = false;
            IsNavigated = false;
        }

        void OnTappedDisclaimer(object sender, EventArgs e)
        {
            App.Current.DisplayAlert("Disclaimer", "We have used our best endeavours to maintain up-to-date information on this site locator, however we cannot accept any responsibility or liability for any errors or omissions.", "OK");
        }
        void Handle_SelectedSegmentChanged(object sender, int e)
        {

            // Any index other than 0 shows the address panel.
            if (segment.SelectedSegment == 0)
            {
                DependencyService.Get<IAnalytics>().LogViews("DirectionClicked");
                (BindingContext as NavigateToLocationVM).IsDirectionVisible = true;
                directionGrid.IsVisible = true;
                addressStack.IsVisible = false;
            }
            else
            {
                DependencyService.Get<IAnalytics>().LogViews("AddressClicked");
                (BindingContext as NavigateToLocationVM).IsDirectionVisible = false;
                addressStack.IsVisible = true;
                directionGrid.IsVisible = false;
            }
        }
        public override void BackbuttonPressed()
        {
            base.BackbuttonPressed();
            // Closes the panel the same way a tap does; OnTapped ignores its sender.
            OnTapped(Parent, new EventArgs());
        }
    }
}
