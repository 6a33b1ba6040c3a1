using System.Collections.Generic;

namespace Acme.Localization.Controllers
{
    /// <summary>
    /// Texts by key. A key it lacks gives "No Translations". Get(key, sub) reads the entry
    /// "key.sub", e.g. Get("Time", "Minute") reads "Time.Minute".
    /// </summary>
    public class LocalizationManager
    {
        public const string NO_TRANSLATIONS = "No Translations";

        public readonly Dictionary<string, string> Translations = new Dictionary<string, string>();

        public string Get(string key)
        {
            string text;
            return Translations.TryGetValue(key, out text) ? text : NO_TRANSLATIONS;
        }

        public string Get(string key, string sub)
        {
            return Get(key + "." + sub);
        }
    }
}
