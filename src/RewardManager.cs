/*
 * Wraps the mobile ads SDK for rewarded video, banner and interstitial ads. Initialize sets the
 * SDK up only while the network is online and only once. It hooks the rewarded-video events,
 * requests all three ad kinds and shows the banner. ShowRewardedBasedVideo stores one-shot
 * callbacks that the event handlers invoke and then clear. Closed ads and failed loads trigger a
 * new request, so an ad is being loaded again for the next show. Base initialization runs whether
 * or not the ads were set up.
 */
using GoogleMobileAds.Api;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine.Events;

public class RewardManager : Manager<RewardManager>
{
    /// <summary>
    /// When true, Start calls Initialize; otherwise another caller must.
    /// </summary>
    public bool InitializeOnStart;

    public Achievement Achievement;
    /// <summary>
    /// Only the Android ids and ad units are read in this class; the iOS fields are not used here.
    /// </summary>
    public string AndroidAppId = "YOUR_ANDROID_APP_ID";
    public string IosAppId = "";

    public string AndroidRewardedVideoAppUnit = "YOUR_ANDROID_AD_UNIT_ID";
    public string IosRewardedVideoAppUnit = "";

    public string AndroidBannerAppUnit = "YOUR_ANDROID_AD_UNIT_ID";
    public string IosBannerAppUnit = "";

    public string AndroidInterstitialAppUnit = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public string IosInterstitialAppUnit = "";

    public UnityAction<System.TimeSpan> OnTimeChanged;

    private string _id;

    /// <summary>
    /// One-shot callbacks: ShowRewardedBasedVideo sets them, and each is cleared right after it
    /// fires.
    /// </summary>
    private UnityAction<object, Reward> _onVideoRewarded;
    private UnityAction<System.EventArgs> _onVideoCompleted;
    private UnityAction<System.EventArgs> _onLeaving;
    private UnityAction<AdFailedToLoadEventArgs> _onVideoFailed;
    private UnityAction<System.EventArgs> _onAdClosed;

    private BannerView _bannerView;
    private InterstitialAd _interstitial;

    private void Start()
    {
        if (InitializeOnStart)
            Initialize();
    }

    public override void Initialize()
    {
        // When offline, nothing is set up here and OnlineInitialized stays false, so a later call
        // made while online still sets up the ads.
        if (Singleton<DatabaseManager>.Instance.NetworkState == DatabaseManager.NetworkStateEnum.Online && !OnlineInitialized)
        {
            OnlineInitialized = true;
            // The Android app id is used whatever the platform.
            _id = AndroidAppId;
            MobileAds.SetiOSAppPauseOnBackground(true);
            MobileAds.Initialize(_id);

            // These handlers attach to the shared rewarded-video instance, and the
            // OnlineInitialized guard keeps them from being added twice.
            RewardBasedVideoAd.Instance.OnAdRewarded += OnRewarded;
            RewardBasedVideoAd.Instance.OnAdClosed += OnAdClosed;
            RewardBasedVideoAd.Instance.OnAdFailedToLoad += OnAdFailedToLoad;
            RewardBasedVideoAd.Instance.OnAdLeavingApplication += OnAdLeavingApplication;
            RewardBasedVideoAd.Instance.OnAdLoaded += OnAdLoaded;
            RewardBasedVideoAd.Instance.OnAdOpening += OnAdOpening;
            RewardBasedVideoAd.Instance.OnAdStarted += OnAdStarted;
            RewardBasedVideoAd.Instance.OnAdCompleted += OnAdCompleted;

            RequestInterstitial();
            RequestRewardVideo();
            RequestAdBanner();

            // The banner is shown at once, while its LoadAd request is still pending.
            ShowBanner();

        }
        base.Initialize();
    }

    private void InterstitialOnOnAdClosed(object o, System.EventArgs eventArgs)
    {
        RequestInterstitial();
    }

    private void BannerViewOnOnAdClosed(object sender, System.EventArgs eventArgs)
    {
        RequestAdBanner();
    }

    private void OnAdClosed(object sender, System.EventArgs eventArgs)
    {
        // The next rewarded video is requested at once so a later show can find it loaded.
        RequestRewardVideo();
        if (_onAdClosed != null)
        {
            _onAdClosed(eventArgs);
            _onAdClosed = null;
        }
    }

    private void OnAdCompleted(object sender, System.EventArgs eventArgs)
    {
        if (_onVideoCompleted != null)
        {
            _onVideoCompleted(eventArgs);
            _onVideoCompleted = null;
        }
    }

    private void OnAdStarted(object sender, System.EventArgs eventArgs)
    {
    }

    private void OnAdOpening(object sender, System.EventArgs eventArgs)
    {
        Debug("Ad Opening");
    }

    private void OnAdLoaded(object sender, System.EventArgs eventArgs)
    {
        Debug("Ad Loaded");
    }

    private void OnAdLeavingApplication(object sender, System.EventArgs eventArgs)
    {
        if (_onLeaving != null)
        {
            _onLeaving(eventArgs);
            _onLeaving = null;
        }
    }

    /// <summary>
    /// A failed load requests again right away, so repeated failures keep issuing requests.
    /// </summary>
    private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs)
    {
        RequestRewardVideo();
        if (_onVideoFailed != null)
        {
            _onVideoFailed(adFailedToLoadEventArgs);
            _onVideoFailed = null;
        }
    }

    /// <summary>
    /// Each call replaces all five callbacks, leaving any left unset as null. If no video is
    /// loaded, the call only starts a load and shows nothing; the stored callbacks stay pending
    /// until one of the ad events fires.
    /// </summary>
    public void ShowRewardedBasedVideo(UnityAction<object, Reward> onVideoCompleted = null, UnityAction<System.EventArgs> onLeaving = null, UnityAction<AdFailedToLoadEventArgs> failedToLoad = null, UnityAction<System.EventArgs> onAdClosed = null, UnityAction<System.EventArgs> onCompleted = null)
    {
        _onVideoRewarded = onVideoCompleted;
        _onVideoFailed = failedToLoad;
        _onLeaving = onLeaving;
        _onAdClosed = onAdClosed;
        _onVideoCompleted = onCompleted;
        if (RewardBasedVideoAd.Instance.IsLoaded())
            RewardBasedVideoAd.Instance.Show();
        else
            RequestRewardVideo();
    }

    public void ShowBanner()
    {
        // Before an online Initialize has built the banner, ShowBanner and CloseBanner do nothing.
        if (_bannerView != null)
            _bannerView.Show();
    }

    public void CloseBanner()
    {
        if (_bannerView != null)
            _bannerView.Hide();
    }

    public void ShowInterstitial()
    {
        if (_interstitial != null)
            _interstitial.Show();
    }

    private AdRequest CreateRequest()
    {
        // Debug builds mark the device as a test device in the request.
        if (UnityEngine.Debug.isDebugBuild)
        {
            return new AdRequest.Builder()
                .AddTestDevice("YOUR_TEST_DEVICE_ID")
                .Build();
        }
        else
        {
            return new AdRequest.Builder()
                .Build();
        }
    }

    private void RequestRewardVideo()
    {
        RewardBasedVideoAd.Instance.LoadAd(CreateRequest(), AndroidRewardedVideoAppUnit);
    }
    private void RequestAdBanner()
    {
        // Builds a new banner object on every call, with its handlers; the old one is destroyed.
        _bannerView?.Destroy();
        // A new banner is built each time, a medium rectangle at the center of the screen, with a
        // handler that loads again on failure.
        _bannerView = new BannerView(AndroidBannerAppUnit, AdSize.MediumRectangle, AdPosition.Center);
        _bannerView.OnAdClosed += BannerViewOnOnAdClosed;
        _bannerView.OnAdFailedToLoad += (o, args) =>
        {
            _bannerView.LoadAd(CreateRequest());
        };
        _bannerView.LoadAd(CreateRequest());
    }

    private void RequestInterstitial()
    {
        _interstitial?.Destroy();
        // Each request replaces the interstitial with a new object; its close handler calls back
        // here, so a fresh ad is loading after each one is shown.
        _interstitial = new InterstitialAd(AndroidInterstitialAppUnit);
        _interstitial.OnAdClosed += InterstitialOnOnAdClosed;
        _interstitial.OnAdFailedToLoad += (o, args) =>
        {
            _interstitial.LoadAd(CreateRequest());
        };
        _interstitial.LoadAd(CreateRequest());
    }

    private void OnRewarded(object sender, Reward reward)
    {
        // Clearing the close callback before the reward means a rewarded view never also triggers
        // the close callback.
        _onAdClosed = null;
        if (_onVideoRewarded != null)
        {
            _onVideoRewarded(sender, reward);
            _onVideoRewarded = null;
        }
    }
}
