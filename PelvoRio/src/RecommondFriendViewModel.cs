/*
 * Sends a recommend-a-friend request as a JSON POST through the callback-based HttpWebRequest API
 * and keeps the server's reply message in Response. RecommondFriend copies the five inputs into
 * fields, then PostHTTPRequest begins opening the request stream. GetRequestStreamCallback
 * serializes those fields into the body, writes it and begins the response read.
 * GetResponseCallback parses the reply as ResponseString and stores its Message. The fields are
 * the state shared between these calls, so they must be assigned before the stream callback runs.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace PelvoRio
{
    public class RecommondFriendViewModel : INotifyPropertyChanged
    {
        private string YName;
        private string YEmail;
        private string FName;
        private string FEmail;
        private string Message;

        public string response;

        public string Response
        {
            get { return response; }
            set { response = value; }
        }

        public RecommondFriendViewModel()
        {
        }

        /// <summary>
        /// The fields are assigned before the request starts because the stream callback builds the
        /// body from them, not from the arguments passed on below; the method returns as soon as
        /// the request has been begun, without waiting for the reply.
        /// </summary>
        internal async void RecommondFriend(string yname, string yemail, string fname, string femail, string message)
        {
            YName = yname;
            YEmail = yemail;
            FName = fname;
            FEmail = femail;
            Message = message;


            PostHTTPRequest(Constants.UrlHelper(Constants.RECOMMENDAFRIEND), yname, yemail, fname, femail, message);

        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void PostHTTPRequest(string uri,string yname, string yemail, string fname, string femail, string message)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);

            req.ContentType = "application/json; charset=utf-8";
            req.Method = "POST";

            // The request object is passed as the async state, which is how each callback gets it
            // back through AsyncState.
            req.BeginGetRequestStream(GetRequestStreamCallback, req);

        }

        public void GetRequestStreamCallback(IAsyncResult asynchronousResult)
        {
            HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;
            try
            {
                Stream postStream = webRequest.EndGetRequestStream(asynchronousResult);

                // The JSON keys come from the anonymous type's member names, so renaming a member
                // changes what the server receives.
                string req = JsonConvert.SerializeObject(new { YourName = YName, YourEmail = YEmail, FriendName = FName, FriendEmail = FEmail, Message = Message });
                Byte[] byteArray = Encoding.UTF8.GetBytes(req);


                postStream.Write(byteArray, 0, byteArray.Length);
                // The body is written and the stream closed before the response is begun.
                postStream.Close();
                webRequest.BeginGetResponse(GetResponseCallback, webRequest);
            }
            catch (Exception)
            {

            }
        }

        public void GetResponseCallback(IAsyncResult asynchronousResult)
        {
            HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;
            try
            {
                string response;
                using (HttpWebResponse resp = (HttpWebResponse)webRequest.EndGetResponse(asynchronousResult))
                using (var reader = new StreamReader(resp.GetResponseStream()))
                {
                    response = reader.ReadToEnd();
                }

                var result = JsonConvert.DeserializeObject<ResponseString>(response);

                // Any exception while reading or parsing the reply is caught and discarded, which
                // leaves Response unchanged.
                Response = result.Message;
            }
            catch(Exception)
            {

            }
        }
    }
}
