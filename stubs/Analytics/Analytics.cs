// Stand-in for the analytics service: records each event in memory and logs it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace AnalyticsService
{
    public static class Analytics
    {
        /// <summary>Every event sent, in order: name and its values.</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static void LogEvent(string name, params KeyValuePair<string, object>[] values)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            StringBuilder line = new StringBuilder("[Analytics] ").Append(name);
            foreach (KeyValuePair<string, object> pair in values)
            {
                data[pair.Key] = pair.Value;
                line.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
            }
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, data));
            Debug.Log(line.ToString());
        }
    }
}
