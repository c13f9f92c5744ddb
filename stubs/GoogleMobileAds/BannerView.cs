// Stand-in for Google Mobile Ads' BannerView: a banner that appears once loaded, unless hidden.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private bool _loaded;
        private bool _visible = true;

        /// <summary>
        /// The constructor ignores its arguments, unlike the SDK's BannerView, which builds its
        /// native banner from the ad unit id, size and position.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
        }

        public bool IsShown => _loaded && _visible;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning disable CS0067 // raised after a tapped ad: a blank ad has nothing to tap
        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning restore CS0067

        public void LoadAd(AdRequest request)
        {
            MobileAds.Load(() =>
            {
                _loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }, args => OnAdFailedToLoad?.Invoke(this, args));
        }

        public void Show()
        {
            _visible = true;
            Debug.Log("[Ads] banner shown");
        }

        public void Hide()
        {
            _visible = false;
            Debug.Log("[Ads] banner hidden");
        }

        public void Destroy()
        {
            _loaded = false;
        }
    }
}
