// Stand-in for Xam.Plugins.Settings' platform store: key/value settings kept in a JSON file in PHONE_HOME.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace StandInPhone
{
    class FileSettings : ISettings
    {
        readonly string path;

        public FileSettings(string path)
        {
            this.path = path;
        }

        Dictionary<string, string> Load()
        {
            return File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        public T ReadValue<T>(string key, T defaultValue)
        {
            return Load().TryGetValue(key, out var text) ? JsonConvert.DeserializeObject<T>(text) : defaultValue;
        }

        public bool WriteValue<T>(string key, T value)
        {
            var values = Load();
            values[key] = JsonConvert.SerializeObject(value);
            File.WriteAllText(path, JsonConvert.SerializeObject(values));
            return true;
        }
    }
}
