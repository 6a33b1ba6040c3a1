using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

namespace Acme.Cloud.DataService
{
    /// <summary>
    /// Key-value store kept in memory and written by Save to a JSON file under the persistent
    /// data path; read back when made. Objects are kept as JSON of their public fields and
    /// settable properties.
    /// </summary>
    public class LocalDataService : IDataService
    {
        public const string FILE_NAME = "data.json";

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            // Skips computed values such as Vector3.normalized, which would recurse.
            IgnoreReadOnlyProperties = true,
            WriteIndented = true
        };

        private readonly string _path;
        private readonly Dictionary<string, JsonElement> _values;

        public LocalDataService()
        {
            _path = Path.Combine(Application.persistentDataPath, FILE_NAME);
            _values = File.Exists(_path)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_path))
                : new Dictionary<string, JsonElement>();
        }

        public bool Has(string key)
        {
            return _values.ContainsKey(key);
        }

        public bool GetBool(string key)
        {
            return GetObject<bool>(key);
        }

        public void SetBool(string key, bool value)
        {
            SetObject(key, value);
        }

        public void SetString(string key, string value)
        {
            SetObject(key, value);
        }

        public T GetObject<T>(string key)
        {
            JsonElement json;
            return _values.TryGetValue(key, out json) ? json.Deserialize<T>(Options) : default(T);
        }

        public void SetObject<T>(string key, T value)
        {
            _values[key] = JsonSerializer.SerializeToElement(value, Options);
        }

        public void Delete(string key)
        {
            _values.Remove(key);
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonSerializer.Serialize(_values, Options));
        }
    }
}
