// Stand-in for Firebase's FirebaseRemoteConfig: defaults, fetched and active values in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        private static Dictionary<string, object> _published = new Dictionary<string, object>();
        private static Dictionary<string, object> _defaults = new Dictionary<string, object>();
        private static Dictionary<string, object> _fetched = new Dictionary<string, object>();
        // The active set; a fetch not yet activated is a different object.
        private static Dictionary<string, object> _active = _fetched;
        private static ConfigInfo _info = new ConfigInfo();

        public static ConfigInfo Info => _info;

        // Stand-in setting: publishes a value on the "server", for the next fetch.
        public static void Publish(string key, object value) => _published[key] = value;

        public static void SetDefaults(IDictionary<string, object> defaults) => _defaults = new Dictionary<string, object>(defaults);

        // The cache expiration is not used: every fetch reads the server.
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            _fetched = new Dictionary<string, object>(_published);
            _info.LastFetchStatus = LastFetchStatus.Success;
            _info.FetchTime = DateTime.Now;
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            var activated = _active != _fetched;
            _active = _fetched;
            return activated;
        }

        public static ConfigValue GetValue(string key)
        {
            var found = _active.TryGetValue(key, out var value) || _defaults.TryGetValue(key, out value);
            return new ConfigValue { StringValue = found ? Convert.ToString(value, CultureInfo.InvariantCulture) : "" };
        }
    }
}
