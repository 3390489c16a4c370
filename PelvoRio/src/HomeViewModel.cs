/*
 * Drives the tabbed home page: it follows tab changes, registers the device's Firebase push token
 * with the app server and routes opened notifications to tabs. The constructor hooks the page's
 * tab events, then registers the token, the "general" topic and the notification handlers, so one
 * instance handles pushes for the life of the page. An opened notification reloads the
 * notification list, marks the matching entry read and picks a tab from key_1. Title taps and
 * toolbar commands refresh tab 0, draw the nearest pump, show notifications or log out, and logout
 * removes the token from the server and detaches the named handlers.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using PelvoRio.Interface;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Extensions;
using priroVel.Forms.Network;
using priroVel.Forms.Pages;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace PelvoRio
{
	public class HomeViewModel : BaseViewModel
	{
		/// <summary>
		/// Static, so the title key and id set by an opened offers or news notification are shared
		/// by every instance and stay set after the tab switch; nothing in this class clears them.
		/// </summary>
		public static string strTitle = string.Empty;
		public static string OffersId;

		private HomePage homePage;
		/// <summary>
		/// Builds a new Command on each read; the bound command parameter reaches
		/// Toolbaritem_Clicked as its obj argument.
		/// </summary>
		public ICommand ToolbarItemCommand
		{
			get
			{
				return new Command(Toolbaritem_Clicked);
			}
		}

		private NotificationViewModel _NotificationVM;
		/// <summary>
		/// Created on first use and then reused, so the title tap and the notification handler work
		/// on one list.
		/// </summary>
		public NotificationViewModel NotificationVM
		{
			get
			{
				if (_NotificationVM == null)
				{
					_NotificationVM = new NotificationViewModel();
				}
				return _NotificationVM;
			}
		}

		/// <summary>
		/// The page events are hooked before push registration; when a token already exists,
		/// InitializeFCMToken needs ViewModelLocator.UserDetailsVM.CurrentUser to be set.
		/// </summary>
		public HomeViewModel(HomePage homePage)
		{
			this.homePage = homePage;
			this.homePage.CurrentPageChanging += this.Handle_CurrentPageChanging;
			this.homePage.CurrentPageChanged += this.Handle_CurrentPageChanged;

			InitializeFCMToken();
		}

		/// <summary>
		/// Removes the handler before adding it, so repeated calls leave one subscription;
		/// homePage.Parent must already be a CustomNavigationPage, since the cast result is used
		/// without a check.
		/// </summary>
		internal void ResetTapOnTitle()
		{
			(homePage.Parent as CustomNavigationPage).TapOnTitle -= this.TappedOnTitle;
			(homePage.Parent as CustomNavigationPage).TapOnTitle += this.TappedOnTitle;
		}

		/// <summary>
		/// After the network check, refreshes the pump locator's view model, reselects tab 0, shows
		/// its home view, refreshes the profile settings tab and reloads notifications. Children[0]
		/// must be a PumplocatorPage and Children[3] a ProfileSettingsPage for the casts to hold.
		/// </summary>
		async void TappedOnTitle(object sender, EventArgs e)
		{
			if (DependencyService.Get<INetworkConnection>().CheckNetworkConnection() == false)
			{
				await App.Current.DisplayAlert("No Internet Connection", "You are not connected to the internet, please check your data connection.", "OK");
				return;
			}


			DependencyService.Get<IAnalytics>().LogViews("HomeButtonClicked");

			((PumpLocatorViewModel)((PumplocatorPage)this.homePage.Children[0]).BindingContext).Refresh();
			// Clearing the page first makes the following assignment a change even when tab 0 is
			// already current; Handle_CurrentPageChanged skips the null page.
			this.homePage.CurrentPage = null;
			this.homePage.CurrentPage = this.homePage.Children[0] as PumplocatorPage;
			this.homePage.CurrentPage = this.homePage.Children[0];
			(homePage.Children[0] as PumplocatorPage).SetChildhomeVisible();

			((ProfileSettingViewModel)((ProfileSettingsPage)this.homePage.Children[3]).BindingContext).Refresh();
			NotificationVM.LoadNotification();
		}

		private void Handle_CurrentPageChanging()
		{
			var currentPage = this.homePage.CurrentPage;
		}

		/// <summary>
		/// Every page that can become current must be a CustomPage, since the cast result is called
		/// without a check.
		/// </summary>
		private void Handle_CurrentPageChanged()
		{
			if (this.homePage.CurrentPage != null)
			{

				(this.homePage.CurrentPage as CustomPage).RefreshPage(false);

			}
		}

		/// <summary>
		/// Registers the user to app server
		/// </summary>
		private void InitializeFCMToken()
		{
            // Sends the token already held, if any, and sends it again on every refresh so the
            // server keeps the current one.
            RegisterFCMToken();

			CrossFirebasePushNotification.Current.Subscribe("general");

			CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) =>
			{
				RegisterFCMToken();

			};

			this.RegisterNotificationEvents();
		}

		private void RegisterNotificationEvents()
		{

			// Register for Push Notifications
			CrossFirebasePushNotification.Current.OnNotificationReceived += OnNotificationReceived;
			CrossFirebasePushNotification.Current.OnNotificationOpened += OnNotificationOpened;
			CrossFirebasePushNotification.Current.OnNotificationDeleted += OnNotificationDeleted;
			CrossFirebasePushNotification.Current.OnNotificationAction += (s, p) =>
			{
				if (!string.IsNullOrEmpty(p.Identifier))
				{
					foreach (var data in p.Data)
					{
					}
				}
			};
		}

		/// <summary>
		/// Detaches the three named handlers; the lambdas added for OnNotificationAction and
		/// OnTokenRefresh stay attached.
		/// </summary>
		private void UnRegisterNotificationEvents()
		{

			CrossFirebasePushNotification.Current.OnNotificationReceived -= OnNotificationReceived;
			CrossFirebasePushNotification.Current.OnNotificationOpened -= OnNotificationOpened;
			CrossFirebasePushNotification.Current.OnNotificationDeleted -= OnNotificationDeleted;
		}

		void OnNotificationAction(object source, Plugin.FirebasePushNotification.FirebasePushNotificationDataEventArgs e)
		{
		}


		void OnNotificationReceived(object source, Plugin.FirebasePushNotification.FirebasePushNotificationDataEventArgs e)
		{
		}

		/// <summary>
		/// The list reload starts first; the rest runs on the main thread because it changes the
		/// current tab. Example: key_1 "Offers" with key_2 "42" lowercases to "offers", sets
		/// strTitle to "newofferText" and OffersId to "42", and selects tab 1.
		/// </summary>
		void OnNotificationOpened(object source, Plugin.FirebasePushNotification.FirebasePushNotificationResponseEventArgs e)
		{
			NotificationVM.LoadNotification();
			Device.BeginInvokeOnMainThread(async () =>
			{
				// Both branches handle the same key_1 values.
				if (Device.RuntimePlatform == "Android")
				{
					// With no list loaded or no entry of that id, nothing is marked read.
					if (e.Data.ContainsKey("NotificationId"))
					{
						// Convert.ToInt32 throws for non-numeric text, which ends the handler
						// before any tab switch.
						int notificationid = Convert.ToInt32(e.Data["NotificationId"]);
						var notificationwithid = NotificationVM.NotificationList?.FirstOrDefault(arg => arg.NotificationId == notificationid);
						if (notificationwithid != null)
						{
							NotificationVM.MarkNotificationRead(notificationwithid, false);
						}
					}
					if (e.Data.ContainsKey("key_1"))
					{
                        var _key1 = e.Data["key_1"].ToString();
                        var _key2 = string.Empty;

                        if (e.Data.ContainsKey("key_2"))
                        {
                            _key2 = e.Data["key_2"].ToString();
                        }
                                        
                        // Stops only when both keys are empty; an empty key_1 with a key_2 falls
                        // to default and selects tab 0.
                        if (string.IsNullOrEmpty(_key1) && string.IsNullOrEmpty(_key2)) { return; }



                        // Tabs are addressed by index (1 offers, 2 news, 3 settings, 4 contact),
                        // so the page order must match.
                        switch (_key1.ToLower())
                        {
                            case "pumplocator":
                                // Already on the pump locator, it only resets the page's inner tab
                                // with an empty name; otherwise it selects tab 0.
                                var pumplocatorpage = homePage.CurrentPage as PumplocatorPage;
                                if (pumplocatorpage != null)
                                {
                                    pumplocatorpage.OnTabChange("");
                                }
                                else
                                {
                                    homePage.CurrentPage = this.homePage.Children[0];
                                }
                                break;
                            case "offers":
                                HomeViewModel.strTitle = "newofferText";
                                HomeViewModel.OffersId = _key2;
                                homePage.CurrentPage = homePage.Children[1];
                                break;
                            case "news":
                                HomeViewModel.strTitle = "newsOfferText";
                                HomeViewModel.OffersId = _key2;
                                homePage.CurrentPage = homePage.Children[2];
                                break;
                            case "settings":
                                homePage.CurrentPage = homePage.Children[3];
                                break;
                            case "contact":
                                homePage.CurrentPage = homePage.Children[4];
                                break;
                            // Shows the loading dialog, waits one second, then draws on whichever
                            // page is current; that page must be a CustomPage.
                            case "nearestpump":
                                {
                                    using (Dialogs.Loading("Loading"))
                                    {
                                        await Task.Delay(1000);
                                        await (homePage.CurrentPage as CustomPage).DrawSinglePoint();
                                    }

                                    break;
                                }
                            // Switches the pump locator's inner tab to "myserviceexpert"; from
                            // another tab it sets the inner tab on Children[0] first and then
                            // makes it current, and does nothing if tab 0 is not a
                            // PumplocatorPage.
                            case "myservice":
                                var pumplocatorpage2 = homePage.CurrentPage as PumplocatorPage;
                                if (pumplocatorpage2 != null)
                                {
                                    pumplocatorpage2.OnTabChange("myserviceexpert");
                                }
                                else
                                {
                                    var checkpumplocator = homePage.Children[0] as PumplocatorPage;
                                    if (checkpumplocator != null)
                                    {
                                        checkpumplocator.OnTabChange("myserviceexpert");
                                        homePage.CurrentPage = checkpumplocator;
                                    }
                                }
                                break;
                            // Same steps as myservice, with the inner tab "mybreakdown".
                            case "myrecovery":
                                var pumplocatorpage3 = homePage.CurrentPage as PumplocatorPage;
                                if (pumplocatorpage3 != null)
                                {
                                    pumplocatorpage3.OnTabChange("mybreakdown");
                                }
                                else
                                {
                                    var checkpumplocator = homePage.Children[0] as PumplocatorPage;
                                    if (checkpumplocator != null)
                                    {
                                        checkpumplocator.OnTabChange("mybreakdown");
                                        homePage.CurrentPage = checkpumplocator;
                                    }
                                }
                                break;
                            default:
                                homePage.CurrentPage = this.homePage.Children[0];
                                break;
                        }
                    }
                }
				else
				{
					if (e.Data.ContainsKey("NotificationId"))
					{
						int notificationid = Convert.ToInt32(e.Data["NotificationId"]);
						var notificationwithid = NotificationVM.NotificationList?.FirstOrDefault(arg => arg.NotificationId == notificationid);
						if (notificationwithid != null)
						{
							NotificationVM.MarkNotificationRead(notificationwithid, false);
						}
					}

					if (e.Data.ContainsKey("key_1"))
					{
						var _key1 = e.Data["key_1"].ToString();
						var _key2 = string.Empty;

						if (e.Data.ContainsKey("key_2"))
						{
							_key2 = e.Data["key_2"].ToString();
						}

						if (string.IsNullOrEmpty(_key1) && string.IsNullOrEmpty(_key2))
						{
							return;
						}

						// Same mapping as the Android switch; a key_1 value added to one switch
						// must be added to the other.
						switch (_key1.ToLower())
						{
							case "pumplocator":
							{
								var pumplocatorpage = homePage.CurrentPage as PumplocatorPage;
								if (pumplocatorpage != null)
								{
									pumplocatorpage.OnTabChange("");
								}
								else
								{
									homePage.CurrentPage = this.homePage.Children[0];
								}
							}
								break;

							case "offers":
                                HomeViewModel.strTitle = "newofferText";
								HomeViewModel.OffersId = _key2;
								homePage.CurrentPage = homePage.Children[1];
								break;

							case "news":
                                HomeViewModel.strTitle = "newsOfferText";
								HomeViewModel.OffersId = _key2;
								homePage.CurrentPage = homePage.Children[2];
								break;

							case "settings":
								homePage.CurrentPage = homePage.Children[3];
								break;

							case "contact":
								homePage.CurrentPage = homePage.Children[4];
								break;

							case "nearestpump":
							{
								using (Dialogs.Loading("Loading"))
								{
									await Task.Delay(1000);
									await (homePage.CurrentPage as CustomPage).DrawSinglePoint();
								}

								break;
							}
							case "myservice":
							{
								var pumplocatorpage = homePage.CurrentPage as PumplocatorPage;
								if (pumplocatorpage != null)
								{
									pumplocatorpage.OnTabChange("myserviceexpert");
								}
								else
								{
									var checkpumplocator = homePage.Children[0] as PumplocatorPage;
									if (checkpumplocator != null)
									{
										checkpumplocator.OnTabChange("myserviceexpert");
										homePage.CurrentPage = checkpumplocator;
									}
								}
								break;
							}
							case "myrecovery":
							{
								var pumplocatorpage = homePage.CurrentPage as PumplocatorPage;
								if (pumplocatorpage != null)
								{
									pumplocatorpage.OnTabChange("mybreakdown");
								}
								else
								{
									var checkpumplocator = homePage.Children[0] as PumplocatorPage;
									if (checkpumplocator != null)
									{
										checkpumplocator.OnTabChange("mybreakdown");
										homePage.CurrentPage = checkpumplocator;
									}
								}
								break;
							}


							default:
								homePage.CurrentPage = this.homePage.Children[0];
								break;
						}
					}
				}
			});
		}

		void OnNotificationDeleted(object source, FirebasePushNotificationDataEventArgs e)
		{
		}

		/// <summary>
		/// Updates the fcm token to server
		/// </summary>
		private void RegisterFCMToken()
		{
			// With no token yet there is nothing to send; OnTokenRefresh calls back here once one
			// arrives.
			if (string.IsNullOrWhiteSpace(CrossFirebasePushNotification.Current.Token))
			{
				return;
			}
			// Posts the user id and token as a UTF-8 JSON body.
			HttpContent content = new StringContent(JsonConvert.SerializeObject(new Register() { UserId = ViewModelLocator.UserDetailsVM.CurrentUser.ID, FCMToken = CrossFirebasePushNotification.Current.Token }), System.Text.Encoding.UTF8, "application/json");
			var response = HttpConnection.PostData(Constants.UrlHelper(Constants.FCMREGISTER), content);
			if (response != null)
			{
				var result = response.StatusCode;
			}

		}

		/// <summary>
		/// For Logout
		/// </summary>
		private void UnRegisterFCMToken()
		{
			// Without a token the notification handlers also stay attached, since this return
			// comes before UnRegisterNotificationEvents.
			if (string.IsNullOrWhiteSpace(CrossFirebasePushNotification.Current.Token))
			{
				return;
			}

			// The token is appended directly to the unregister URL and sent as a GET.
			var response = HttpConnection.GetData(Constants.UrlHelper(Constants.UNFCMREGISTER) + Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.Token);
		   
			if (response != null)
			{
				if (response.StatusCode != System.Net.HttpStatusCode.OK)
				{
					var result = response.StatusCode;
				}
			}
			this.UnRegisterNotificationEvents();
		}

		/// <summary>
		/// Acts on the exact, case-sensitive text "NearestPump", "Logout" or "Notification"; any
		/// other text does nothing, and obj must not be null since ToString is called on it.
		/// </summary>
		public async void Toolbaritem_Clicked(object obj)
		{
			String Parameter = obj.ToString();
			if (Parameter == "NearestPump")
			{
				using (Dialogs.Loading("Loading"))
				{
					await (this.homePage.CurrentPage as CustomPage).DrawSinglePoint();
				}
			}
			else if (Parameter == "Logout")
			{
				// The confirm dialog runs on the main thread; a No answer leaves the session as it
				// is.
				Device.BeginInvokeOnMainThread(async () =>
				{
					var isAccepted = await App.Current.DisplayAlert(null, "Do you really want to logout?", "Yes", "No");
                     if (isAccepted == false)
                      {
						return;
					}

					// Order: local logout first, then server unregistration and handler removal,
					// then the message that opens the login page.
					ViewModelLocator.UserDetailsVM.LogoutClicked();
					this.UnRegisterFCMToken();

					MessagingCenter.Send<object>(this, App.EVENT_LAUNCH_LOGIN_PAGE);
				});
			
			}
			else if(Parameter=="Notification")
			{
				// IsLoading stays true through the one-second wait and the popup push, and is
				// reset once the push completes.
				this.IsLoading = true;
				await Task.Delay(1000);
				await App.Root.Navigation.PushPopupAsync(new NotificationPage(), true);
				this.IsLoading = false;
				
			}
	    }


	}
}
