using System;
using System.Collections.Generic;

namespace Sydelio.Common
{
    /// <summary>
    /// The game's remote config wrapper over Firebase Remote Config. Defaults are gathered with
    /// AddDefault and handed on with SetDefault; values are read back once fetched and activated.
    /// </summary>
    public static class RemoteConfig
    {
        static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();

        public static void AddDefault(string key, object value)
        {
            defaults[key] = value;
        }

        public static void SetDefault()
        {
            Firebase.RemoteConfig.FirebaseRemoteConfig.DefaultInstance.SetDefaultsAsync(defaults);
        }

        static void Fetch(Action onReady)
        {
            var config = Firebase.RemoteConfig.FirebaseRemoteConfig.DefaultInstance;
            config.FetchAndActivateAsync().ContinueWith(task => onReady(), System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
        }

        public static void GetStringAsync(string key, Action<string> callback)
        {
            Fetch(() => callback?.Invoke(Firebase.RemoteConfig.FirebaseRemoteConfig.DefaultInstance.GetValue(key).StringValue));
        }

        public static void GetLongAsync(string key, Action<long> callback)
        {
            Fetch(() => callback?.Invoke(Firebase.RemoteConfig.FirebaseRemoteConfig.DefaultInstance.GetValue(key).LongValue));
        }
    }
}
