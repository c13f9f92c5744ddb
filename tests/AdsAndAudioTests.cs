/*
 * Checks the ad and audio managers inside a GameRun. The ad tests read RewardManager's private ad
 * fields by reflection to see which BannerView or InterstitialAd instance is current and whether
 * it is shown or loaded. Ad events come from the game flow or, for the banner, from invoking its
 * private OnAdClosed handler directly. The audio test plays music by name and index, fades it,
 * plays sound effect groups and reads the results back from the AudioManager's sources and its
 * master mixer parameters.
 */
using System;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdsAndAudioTests
{
    /// <summary>
    /// Reads a private instance field of the RewardManager singleton by name; a wrong name makes
    /// GetField return null and the GetValue call throw, so the names must match RewardManager's
    /// fields.
    /// </summary>
    private static T Field<T>(string name)
    {
        return (T)typeof(RewardManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RewardManager.Instance);
    }

    [Fact]
    public void TheLoadingPanelShowsTheBannerAndHidesItAfter()
    {
        using (var run = new GameRun(online: true))
        {
            run.StartMenu();
            var banner = Field<BannerView>("_bannerView");
            Assert.False(banner.IsShown);
            var done = false;
            GameRun.Run(() =>
            {
                LoadingManager.AddLoading("step", () => { });
                LoadingManager.StartLoading(() => done = true);
            });
            // Checked before waiting on done, so the banner must be shown as soon as loading
            // starts, and hidden once the completion callback has run.
            Assert.True(banner.IsShown);
            Assert.True(run.Until(() => done));
            Assert.False(banner.IsShown);

            // Each pass fires the closed event and expects a new BannerView in the field; in
            // NotSame(banner, banner = ...) the old banner is read before the assignment, so the
            // call compares old with new and leaves banner holding the new one for the next pass.
            for (var closes = 0; closes < 2; closes++)
            {
                GameRun.Run(() => ((EventHandler<EventArgs>)typeof(BannerView).GetField("OnAdClosed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(banner)).Invoke(banner, EventArgs.Empty));
                Assert.NotSame(banner, banner = Field<BannerView>("_bannerView"));
            }
        }
    }

    [Fact]
    public void RetryShowsTheInterstitialAndLoadsANewOneAfterItCloses()
    {
        using (var run = new GameRun(online: true))
        {
            run.StartMenu();
            run.Click("PlayEasySolo");
            // Playing an easy solo game until the lose screen gives the interstitial time to load,
            // with 60 as the Until limit.
            Assert.True(run.Until(() => GameRun.Panel<InGamePanel>().IsLose, 60f));
            var shown = Field<InterstitialAd>("_interstitial");
            Assert.True(shown.IsLoaded());
            // Retry shows the loaded ad, which then reports not loaded, and the field already
            // holds a new instance straight after the click.
            run.Click("RetryGame");
            Assert.False(shown.IsLoaded());
            var next = Field<InterstitialAd>("_interstitial");
            Assert.NotSame(shown, next);
            Assert.True(run.Until(() => next.IsLoaded()));
            // Showing the new interstitial directly also replaces it, so the replacement does not
            // depend on the retry path.
            GameRun.Run(RewardManager.Instance.ShowInterstitial);
            Assert.NotSame(next, Field<InterstitialAd>("_interstitial"));
        }
    }

    [Fact]
    public void ARewardedVideoRunsTheRewardCallbackAndNotTheCloseCallback()
    {
        using (var run = new GameRun(online: true))
        {
            run.StartMenu();
            int rewarded = 0, closed = 0, completed = 0;
            // Callbacks go by position: the first counts rewards and the fourth and fifth count
            // closes and completions, with the two nulls unset; right after the call rewarded and
            // completed must be 1 and closed 0.
            GameRun.Run(() => RewardManager.Instance.ShowRewardedBasedVideo((sender, reward) => rewarded++, null, null, args => closed++, args => completed++));
            Assert.Equal(new[] { 1, 0, 1 }, new[] { rewarded, closed, completed });
        }
    }

    [Fact]
    public void AFailedRewardedVideoLoadRunsTheFailureCallbackOnce()
    {
        using (var run = new GameRun(online: true, beforeLoad: () => MobileAds.LoadFails = true))
        {
            run.StartMenu();
            var failed = 0;
            GameRun.Run(() => RewardManager.Instance.ShowRewardedBasedVideo(failedToLoad: args => failed++));
            // Waiting one second gives any repeated failure event time to arrive; the count must
            // still be 1.
            run.Wait(1f);
            Assert.Equal(1, failed);
        }
    }

    [Fact]
    public void BgmPlaysByNameOrIndexFadesAndSfxGroupsPlayIntoTheMixer()
    {
        using (var run = new GameRun())
        {
            run.StartMenu();
            var audio = AudioManager.Instance;
            var bgm = audio.BgmAudioSource;
            GameRun.Run(() =>
            {
                audio.PlayBgm("Game");
                audio.PlayBgm(1);
            });
            // Name "Game" and index 1 both end on Game Theme and Played holds one clip, so the
            // second request does not restart the same track.
            Assert.Equal("Game Theme", bgm.clip.name);
            Assert.Single(bgm.Played);
            GameRun.Run(() => audio.PlayBgm(0));
            Assert.Equal("Menu Theme", bgm.clip.name);
            Assert.True(bgm.isPlaying);

            GameRun.Run(audio.FadeOutAudio);
            // After waiting 0.55 into the fade-out the volume must be about half, then fall below
            // 0.01 within a limit of 2; fading in must bring it above 0.99 the same way.
            run.Wait(0.55f);
            Assert.InRange(bgm.volume, 0.4f, 0.6f);
            Assert.True(run.Until(() => bgm.volume < 0.01f, 2f));
            GameRun.Run(audio.FadeInAudio);
            Assert.True(run.Until(() => bgm.volume > 0.99f, 2f));

            var mixer = audio.MasterMixer;
            GameRun.Run(() => audio.PlaySfx(1));
            // Group 1 plays its Explosion clip at a pitch of exactly 1, read back from the mixer's
            // PitchParameter.
            Assert.True(mixer.GetFloat("PitchParameter", out var pitch) && pitch == 1f);
            Assert.Equal("Explosion", audio.SfxList[1].AudioSource.Played[0].name);
            // Twenty plays of group 0 record the pitch after each; every value must lie in 0..1,
            // at least one must differ from the first, and every clip played must come from the
            // group's ClipList.
            var pitches = new float[20];
            for (var i = 0; i < pitches.Length; i++)
            {
                GameRun.Run(() => audio.PlaySfx(0));
                mixer.GetFloat("PitchParameter", out pitches[i]);
            }
            Assert.All(pitches, p => Assert.InRange(p, 0f, 1f));
            Assert.Contains(pitches, p => p != pitches[0]);
            Assert.All(audio.SfxList[0].AudioSource.Played, clip => Assert.Contains(clip, audio.SfxList[0].ClipList));

            GameRun.Run(() =>
            {
                audio.SetSfxVolume(-12f);
                audio.SetBgmVolume(-3f);
            });
            // The volumes pass straight into the SfxVolume and BgmVolume mixer parameters, so -12
            // and -3 read back unchanged.
            Assert.True(mixer.GetFloat("SfxVolume", out var sfx) && sfx == -12f);
            Assert.True(mixer.GetFloat("BgmVolume", out var music) && music == -3f);
        }
    }
}
