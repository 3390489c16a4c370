// Stand-in for the platform services the app fetches through DependencyService (network, toasts,
// analytics, Facebook, version check, bundled files, app launcher); each call is printed and kept.
using System.Threading.Tasks;
using PelvoRio;
using PelvoRio.Interface;
using priroVel.Forms.Network;
using priroVel.Forms.Pages;

namespace StandInPhone
{
    class Services : INetworkConnection, IToastText, IAnalytics, IFacebookConfiguration, ICompareVersion, IFileHelper, IAppHandler
    {
        public bool CheckNetworkConnection() => Phone.Online;

        public void ShowToastText(string message, ToastLength length = ToastLength.Short) => Phone.Record(Phone.Toasts, "toast", message);

        public void LogViews(string viewName) => Phone.Record(Phone.Analytics, "analytics", viewName);

        public void ConfigureFacebookAnalytics() => Phone.Record(Phone.Analytics, "analytics", "facebook analytics configured");

        public void CompareVersionRedo() => Phone.Record(Phone.Analytics, "analytics", "version checked");

        /// <summary>The stand-in ships no images, so no brand pin image exists.</summary>
        public bool IsFileExist(string fileName) => false;

        public Task<bool> LaunchApp(string uri)
        {
            Phone.Record(Phone.OpenedUris, "launch", uri);
            return Task.FromResult(false);
        }
    }
}
