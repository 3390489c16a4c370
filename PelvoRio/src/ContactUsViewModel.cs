/*
 * Sends one of two contact forms, an app issue report or a fuel card enquiry, chosen by
 * SelectedView. SubmitBtnCommand serializes the matching form object with Newtonsoft.Json, posts
 * it to that form's endpoint and shows a toast with the outcome. Both forms are reset only after a
 * successful send.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace PelvoRio
{
    public class ContactUsViewModel : BaseViewModel
    {
        private ContactUsViewEnum _SelectedView;
        public EnquiryFuelcardInformation EnquiryFuelcardInfo { get; set; }
        public ReportIssueInformation ReportIssueInfo { get; set; }
        public ContactUsViewEnum SelectedView
        {
            get { return _SelectedView; }
            set { _SelectedView = value; OnPropertyChanged(nameof(SelectedView)); }
        }

        /// <summary>
        /// A new Command is created on each read, and its can-execute check always returns true, so
        /// this command never disables the button.
        /// </summary>
        public ICommand SubmitBtnCommand => new Command(SubmitBtnClicked, (obj) =>
        {
            return true;
        });

        public ContactUsViewModel()
        {
            // Both form objects exist from construction, so SubmitBtnClicked can serialize either
            // one without a null check.
            EnquiryFuelcardInfo = new EnquiryFuelcardInformation();
            ReportIssueInfo = new ReportIssueInformation();
        }

        /// <summary>
        /// Called when Send button is clicked and sends the data to different API's
        /// </summary>
        /// <param name="obj"> App reporting issue or enquiry from fuelcards</param>
        private void SubmitBtnClicked(object obj)
        {
            var sent = false;
            IsLoading = true;
            // The post runs synchronously, and any exception from serializing or posting is caught
            // without a toast. The finally block still clears IsLoading, and it keeps both forms
            // because sent stays false.
            try
            {
                // Any other SelectedView value sends nothing, leaves sent false and shows no
                // toast.
                if (SelectedView == ContactUsViewEnum.ReportAppIssue)
                {
                    //Call Report app issue API
                    var json = JsonConvert.SerializeObject(ReportIssueInfo);
                    var sendContent = new StringContent(json, Encoding.UTF8, "application/json");
                    var result = HttpConnection.PostData(Constants.UrlHelper(Constants.APPISSUEREPORT), sendContent);
                    // A null response (offline or a failed request) counts as a failure.
                    if (result?.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        sent = true;
                        DependencyService.Get<IToastText>().ShowToastText("Issue is reported. We will contact you very soon!", ToastLength.Long);
                    }
                    else
                    {
                        DependencyService.Get<IToastText>().ShowToastText("Failed to report an issue", ToastLength.Long);
                    }
                }

                else if (SelectedView == ContactUsViewEnum.EnquiryByFuelCard)
                {
                    //call Fuel enquiry API
                    var json = JsonConvert.SerializeObject(EnquiryFuelcardInfo);
                    var sendContent = new StringContent(json, Encoding.UTF8, "application/json");
                    var result = HttpConnection.PostData(Constants.UrlHelper(Constants.FUELENQUIERY), sendContent);
                    if (result?.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        sent = true;
                        DependencyService.Get<IToastText>().ShowToastText("Your message has been successfully sent. We will contact you very soon!", ToastLength.Long);
                    }
                    else
                    {
                        DependencyService.Get<IToastText>().ShowToastText("Failed to send your message", ToastLength.Long);
                    }
                }
            }
            catch (Exception ex)
            { }
            finally
            {
                // Both forms are cleared once one is sent; after a failure the text stays, so the
                // user can send it again.
                IsLoading = false;
                if (sent)
                {
                    EnquiryFuelcardInfo.ClearValue();
                    ReportIssueInfo.ClearValue();
                }
            }
        }
    }
}
