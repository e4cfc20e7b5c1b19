// Stand-in for Firebase Remote Config (namespace Firebase.RemoteConfig), written from the game's calls.
// Plain: there is no remote server, so the values read back are the defaults the game set; tasks
// complete at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        readonly string value;

        internal ConfigValue(string value)
        {
            this.value = value;
        }

        public string StringValue { get { return value ?? ""; } }

        public long LongValue
        {
            get
            {
                long result;
                return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
            }
        }
    }

    public sealed class FirebaseRemoteConfig
    {
        static readonly FirebaseRemoteConfig defaultInstance = new FirebaseRemoteConfig();
        readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

        public static FirebaseRemoteConfig DefaultInstance { get { return defaultInstance; } }

        public Task SetDefaultsAsync(IDictionary<string, object> defaults)
        {
            lock (this.defaults)
            {
                foreach (var pair in defaults)
                    this.defaults[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            }
            return Task.CompletedTask;
        }

        // No remote values exist, so nothing new is activated.
        public Task<bool> FetchAndActivateAsync()
        {
            return Task.FromResult(false);
        }

        public ConfigValue GetValue(string key)
        {
            lock (defaults)
            {
                string value;
                defaults.TryGetValue(key, out value);
                return new ConfigValue(value);
            }
        }
    }
}
