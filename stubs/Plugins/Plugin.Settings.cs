// Stand-in for Xam.Plugins.Settings' ISettings, in the shape the app calls (the store is the phone's).
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T ReadValue<T>(string key, T defaultValue);

        bool WriteValue<T>(string key, T value);
    }
}
