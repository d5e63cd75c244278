// Stand-in for the host application's settings store that keeps the split-test groups: a
// dictionary, saved to a JSON file when a path is given.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Toggling.Experiments;

namespace Stubs
{
    public class SettingsVariantStorage : IVariantStorage
    {
        private readonly string _path;
        private readonly Dictionary<string, string> _values;

        public SettingsVariantStorage(string path = null)
        {
            _path = path;
            _values = path != null && File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public bool ValueExists(string key) => _values.ContainsKey(key);

        public string Load(string key) => _values[key];

        public void Save(string key, string value)
        {
            _values[key] = value;
            if (_path != null)
            {
                File.WriteAllText(_path, JsonConvert.SerializeObject(_values, Formatting.Indented));
            }
        }
    }
}
