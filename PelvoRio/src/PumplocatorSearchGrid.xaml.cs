/*
 * Code-behind for a search header view that passes user choices into an AddRouteViewModel taken
 * from its binding context. OnBindingContextChanged captures the view model, and until it is set,
 * SetSpinnerData and the segment handler leave the view model alone. The click handler checks
 * connectivity, gets a GPS fix, reverse-geocodes it and stores the first address as the starting
 * place.
 */
using System;
using System.Linq;

using Xamarin.Forms;
namespace PelvoRio
{
    public partial class PumplocatorSearchGrid : ContentView
    {

        /// <summary>
        /// Set only in OnBindingContextChanged; stays null when the binding context is unset or of
        /// another type.
        /// </summary>
        AddRouteViewModel arvm;

        /// <summary>
        /// False disables the fuel card control and forces the service card with its banner; true
        /// re-enables it with the pump locator banner. In both cases the supermarket and Shell-site
        /// exclusions are unchecked and hidden.
        /// </summary>
        public void SetSpinnerData(bool IsDisplayAll)
        {

            fuelCard.IsEnabled = IsDisplayAll;

            if (!IsDisplayAll && arvm != null)
            {
                arvm.SelectedCards = "My Service Card";
                arvm.BannerImage = "ic_my_service_banner.jpg";

            }
            else if (arvm != null)
            {
                arvm.BannerImage = "ic_pump_locator_banner.jpg";
            }

            if (arvm != null)
            {
                arvm.IsDisplaySpinner = IsDisplayAll;

                arvm.IschkExcludeSuperMarket = false;
                arvm.IsExcludeSuperMarkeLayoutVisible = false;

                arvm.IsExcludeShellSiteLayoutVisible = false;
                arvm.IschkExcludeShellSite = false;
            }
        }
        public PumplocatorSearchGrid()
        {
            InitializeComponent();
            // Segments are separated by semicolons, so index 0 is List and 1 is Map; that index
            // reaches ListMapSwitch.
            segment.SegmentsItems = "List;Map";
            segment.SelectedSegment = 0;
        }

        void Handle_SelectedSegmentChanged(object sender, int e)
        {
            if (arvm != null)

                arvm.ListMapSwitch = e;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The as cast yields null for any other context type, turning the guarded view model
            // updates into no-ops.
            arvm = this.BindingContext as AddRouteViewModel;
        }

        async void Handle_Clicked(object sender, EventArgs e)
        {

            if (DependencyService.Get<priroVel.Forms.Network.INetworkConnection>().CheckNetworkConnection() == false)
            {
                App.Current.DisplayAlert("No Internet Connection", "You are not connected to the internet, please check your data connection.", "OK");
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                return;
            }

            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
            {
                // A null position means no fix, so the loading dialog is hidden on the main thread
                // before returning.
                Geolocator.Abstractions.Position position = await Utils.GetGPS();
                if (position == null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    });
                    return;
                }
                
                var geocoder = new Xamarin.Forms.Maps.Geocoder();
               
                try
                {
                    var possibleAddresses = await geocoder.GetAddressesForPositionAsync(new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude));
                    // Only the first geocoder result is kept; an empty result throws here and is
                    // swallowed, leaving FromPlace unchanged.
                    arvm.FromPlace = possibleAddresses.ToList()[0];
                }
                catch (Exception)
                {

                }
            }

        }

        /// <summary>
        /// Returns null when permission is refused, location is disabled (after an alert) or
        /// anything throws; otherwise waits up to five seconds for a fix.
        /// </summary>
        async System.Threading.Tasks.Task<Geolocator.Abstractions.Position> GetGPS()
        {
            Geolocator.Abstractions.Position position = null;
            try
            {
                var locationPermission = await Utils.CheckPermissions(Permissions.Abstractions.Permission.Location);
                if (!locationPermission)
                {
                    return position;
                }


                var locator = Geolocator.CrossGeolocator.Current;
                locator.DesiredAccuracy = 1;
                if (!locator.IsGeolocationEnabled)
                {
                    await App.Current.DisplayAlert("Location is not Enabled", "Go to settings->Location to enable the location service ", "OK");
                    return null;

                }
                position = await locator.GetPositionAsync(TimeSpan.FromSeconds(5.0));
                return position;
            }
            catch (Exception)
            {
                return position;
            }
        }
    }
}
