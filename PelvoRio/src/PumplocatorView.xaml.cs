using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using priroVel.Forms;
using priroVel.Forms.Layout;

namespace PelvoRio
{
	/// <summary>
	/// Pump locator view.
	/// </summary>
	public partial class PumplocatorView : NavigatingContentView
	{
		// View model
		PumpLocatorViewModel plvm;

		// Constructor
		public PumplocatorView()
		{
			InitializeComponent();

			// Setup the view model
			plvm = new PumpLocatorViewModel();
			BindingContext = plvm;

			// Bind the viewmodel for views
			mapView.BindingContext = plvm;
			listView.BindingContext = plvm;
			// The search grid binds to ARVM rather than the page view model, so its ShowMap
			// changes reach the handler subscribed below.
			pumpLocatorSearchGrid.BindingContext = plvm.ARVM;
		
			// Subscribe to show map event
			plvm.ARVM.PropertyChanged += Arvm_PropertyChanged;
		}

		/// <summary>
		/// When view model changes, see showing the list/map
		/// </summary>
		private void Arvm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ShowMap")
			{
				if (plvm.ARVM.ShowMap)
				{
					mapView.PropertyChanged += MapView_PropertyChanged;
					mapView.IsVisible = true;
					// Slides the view to fill this page's current bounds over 250 ms, with the
					// view already visible so the slide can be seen.
					mapView.LayoutTo(new Rectangle(0, 0, Width, Height), 250, Easing.Linear);
					mapView.IsNavigated = true;
				}
				else
				{
					listView.PropertyChanged += ListView_PropertyChanged;
					listView.IsVisible = true;
					listView.LayoutTo(new Rectangle(0, 0, Width, Height), 250, Easing.Linear);
					listView.IsNavigated = true;
				}
			}
		}

		/// <summary>
		/// Backbuttons the pressed.
		/// </summary>
		public override void BackbuttonPressed()
		{
			base.BackbuttonPressed();
			// Back goes to the map only while it is visible. Otherwise it always goes to the list,
			// even if the list is hidden too.
			if (mapView.IsVisible)
			{
				mapView.BackbuttonPressed();
			}
			else
			{
				listView.BackbuttonPressed();
			}
		}

		/// <summary>
		/// When hide/show map view, set this to navigated or not
		/// </summary>
		private void MapView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsVisible")
			{
				// This page counts as navigated exactly while the map is visible.
				IsNavigated = mapView.IsVisible;
			}
		}

		/// <summary>
		/// When hide/show list view, set this to navigated or not
		/// </summary>
		private void ListView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsVisible")
			{
				IsNavigated = listView.IsVisible;
			}
		}
	}
}
