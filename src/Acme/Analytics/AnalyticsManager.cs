using System.Collections.Generic;
using System.Linq;

namespace Acme.Analytics
{
    /// <summary>
    /// Stand-in for the analytics back end: logs each event and keeps the list of sent events.
    /// </summary>
    public class AnalyticsManager
    {
        public readonly List<KeyValuePair<string, Dictionary<string, object>>> Sent =
            new List<KeyValuePair<string, Dictionary<string, object>>>();

        public void Event(string name, Dictionary<string, object> data)
        {
            Sent.Add(new KeyValuePair<string, Dictionary<string, object>>(name, data));
            var args = data == null ? "" : string.Join(", ", data.Select(p => p.Key + "=" + p.Value));
            UnityEngine.Debug.Log("[Analytics] " + name + " {" + args + "}");
        }
    }
}
