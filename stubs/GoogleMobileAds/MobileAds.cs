// Stand-in for Google Mobile Ads' MobileAds: SDK setup and the ad server.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static bool LoadFails; // stand-in setting: ad loads fail with "No fill"

        public static void SetiOSAppPauseOnBackground(bool pause)
        {
        }

        public static void Initialize(string appId)
        {
            Debug.Log("[Ads] initialized for " + appId);
        }

        // The ad server answers on the next frame.
        internal static void Load(Action loaded, Action<AdFailedToLoadEventArgs> failed)
        {
            Engine.Post(() =>
            {
                if (LoadFails)
                {
                    failed(new AdFailedToLoadEventArgs("No fill"));
                }
                else
                {
                    loaded();
                }
            });
        }
    }
}
