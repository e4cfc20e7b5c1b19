using System;
using UnityEngine;

namespace Sydelio.Common
{
    /// <summary>
    /// The game's ad wrapper. No ad network is named in the game's code, so this is a plain
    /// stand-in: a rewarded video always plays and reports finished (onSuccess is called), and an
    /// interstitial shows nothing.
    /// </summary>
    public static class Ads
    {
        public static bool HasRewardVideo()
        {
            return true;
        }

        public static void ShowRewardVideo(string placement, Action onSuccess, Action onFail, float delay = 0f, float delayCallback = 0f)
        {
            Debug.Log("[Ads] Reward video: " + placement);
            onSuccess?.Invoke();
        }

        /// <summary>
        /// Would show an interstitial with the given chance in percent; shows nothing here.
        /// </summary>
        public static void ShowInterstitialWithPercent(int percent)
        {
        }
    }
}
