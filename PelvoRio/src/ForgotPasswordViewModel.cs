/*
 * Sends the entered email address to the forgot-password endpoint and reports the outcome with a
 * toast. LoadPassord posts the address as JSON; a success status shows the emailed-password
 * message, any other status shows that the address is not recognised, and a null response returns
 * with no message.
 */
using System.Net.Http;
using System.Text;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Entry view of forgot password
    /// </summary>
    public class ForgotPasswordViewModel : BaseViewModel
    {
        string eMail = "";
        public string EMail
        {
            get
            {
                return eMail;
            }
            set
            {
                eMail = value;
                OnPropertyChanged(nameof(EMail));
            }
        }

        /// <summary>
        /// Loads password in API
        /// </summary>
        internal async void LoadPassord()
        {
            // The anonymous object serializes to a JSON object whose one property is named Email.
            var sendContent = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new { Email = EMail }), Encoding.UTF8, "application/json");
            var result = HttpConnection.PostData(Constants.UrlHelper(Constants.FORGOTPASSWORD), sendContent);
            // A null response returns with no message to the user.
            if (result == null)
                return;
            // IsSuccessStatusCode accepts any 2xx status, not just 200.
            if (result.IsSuccessStatusCode)
            {
                DependencyService.Get<IToastText>().ShowToastText("Your Password has been emailed to your address.", ToastLength.Long);
            }
            else
                DependencyService.Get<IToastText>().ShowToastText("Email address not recognised", ToastLength.Long);
        }
    }
}
