using System.Threading.Tasks;

namespace PelvoRio.Interface
{
    /// <summary>
    /// Platform services the app fetches through DependencyService; the host registers them.
    /// </summary>
    public interface IAnalytics
    {
        void LogViews(string viewName);
    }

    public interface IAppHandler
    {
        Task<bool> LaunchApp(string uri);
    }

    public interface IFacebookConfiguration
    {
        void ConfigureFacebookAnalytics();
    }

    public interface ICompareVersion
    {
        void CompareVersionRedo();
    }
}
