// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): defaults, fetched and active values
// kept in memory. There is no server, so nothing is ever fetched unless a test puts values on the
// fetched side with SetFetched; ActivateFetched then makes them active, and they win over defaults.
// Written from the callers in src/ and the library's public docs.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        readonly string value;   // Remote Config keeps every value as a string

        internal ConfigValue(string value) => this.value = value;

        public string StringValue => value ?? "";

        public long LongValue => string.IsNullOrEmpty(value) ? 0L : long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        static readonly Dictionary<string, string> fetched = new Dictionary<string, string>();
        static readonly Dictionary<string, string> active = new Dictionary<string, string>();
        static bool hasFetched;

        static FirebaseRemoteConfig()
        {
            Host.Reset += () =>
            {
                defaults.Clear();
                fetched.Clear();
                active.Clear();
                hasFetched = false;
            };
        }

        public static IEnumerable<string> Keys
        {
            get
            {
                var keys = new List<string>(defaults.Keys);
                foreach (var key in active.Keys)
                    if (!defaults.ContainsKey(key))
                        keys.Add(key);
                return keys;
            }
        }

        // Active (fetched) value first, then the default; a missing key reads as 0 / "".
        public static ConfigValue GetValue(string key)
        {
            if (active.TryGetValue(key, out var value) || defaults.TryGetValue(key, out value))
                return new ConfigValue(value);
            return new ConfigValue(null);
        }

        public static void SetDefaults(IDictionary<string, object> defaultValues)
        {
            defaults.Clear();
            foreach (var pair in defaultValues)
                defaults[pair.Key] = AsString(pair.Value);
        }

        // True when there were fetched values to activate.
        public static bool ActivateFetched()
        {
            if (!hasFetched)
                return false;
            active.Clear();
            foreach (var pair in fetched)
                active[pair.Key] = pair.Value;
            fetched.Clear();
            hasFetched = false;
            return true;
        }

        // Host side, for tests only: what a fetch from the server would have brought.
        public static void SetFetched(IDictionary<string, object> values)
        {
            fetched.Clear();
            foreach (var pair in values)
                fetched[pair.Key] = AsString(pair.Value);
            hasFetched = true;
        }

        static string AsString(object value)
        {
            if (value == null)
                return "";
            if (value is bool b)
                return b ? "true" : "false";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
