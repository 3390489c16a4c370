/*
 * Exposes a saved user name, password and user id as static string properties backed by a plugin
 * ISettings store. AppSettings must be assigned before any of those properties is read or written;
 * until then its getter throws the NotImplementedException built by the helper below. Each
 * property maps to one fixed key and reads back an empty string when nothing has been stored under
 * it.
 */
using System;
using Plugin.Settings.Abstractions;
namespace PelvoRio
{
    public class PelvoRioSettings
    {
        /// <summary>
        /// Stays null until a caller assigns AppSettings; assigning null again makes later reads
        /// throw.
        /// </summary>
        static ISettings _AppSettings;

        public static ISettings AppSettings
        {
            get
            {
                if (_AppSettings == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }

                return _AppSettings;
            }
            set
            {
                _AppSettings = value;
            }
        }
        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the Xam.Plugins.Settings NuGet package from your main application project in order to reference the platform-specific implementation.");
        }

        #region Setting Constants

        /// <summary>
        /// The key names do not follow the property names: the user name is stored under
        /// settings_key and the password under settings_value.
        /// </summary>
        private const string SettingsKey = "settings_key";
        private const string SettingsValue = "settings_value";
        private const string SettingsID = "settings_id";
        private static readonly string SettingsDefault = string.Empty;

        #endregion


        public static string SavedUserName
        {
            get
            {
                return AppSettings.ReadValue<string>(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.WriteValue(SettingsKey, value);
            }
        }

        public static string SavedPassword
        {
            get
            {
                return AppSettings.ReadValue<string>(SettingsValue, SettingsDefault);
            }
            set
            {
                AppSettings.WriteValue(SettingsValue, value);
            }
        }

        public static string SavedUserId
        {
            get
            {
                return AppSettings.ReadValue<string>(SettingsID, SettingsDefault);
            }
            set
            {
                AppSettings.WriteValue(SettingsID, value);
            }
        }
    }
}
