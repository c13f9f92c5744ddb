/*
 * Exercises the online start against the local backend: server time, Play Games and Firebase
 * sign-in, profile sync, leaderboard, achievements, remote config, the cloud function and
 * reconnecting after an offline start. SignedIn waits until the menu shows "Player One", which the
 * tests treat as sign-in and profile loading having finished. PlayUntilLost and TypeLetters drive
 * an easy solo game by typing whatever letter the active word expects next. ProfileNode is only
 * valid once a user is signed in, and setting Application.internetReachability within a run forces
 * the offline branches.
 */
using System;
using System.IO;
using System.Linq;
using Firebase.Auth;
using Firebase.Database;
using Firebase.RemoteConfig;
using GooglePlayGames;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class OnlineTests
{
    private static MainMenuPanel Menu => GameRun.Panel<MainMenuPanel>();

    private static InGamePanel Game => GameRun.Panel<InGamePanel>();

    /// <summary>
    /// beforeLoad runs after the statics reset and before the scene loads, so hooks and flags set
    /// there are in place for start-up.
    /// </summary>
    private static GameRun SignedIn(Action beforeLoad = null)
    {
        var run = new GameRun(online: true, beforeLoad: beforeLoad);
        run.StartMenu();
        Assert.True(run.Until(() => Menu.PlayerNameText.text == "Player One"));
        return run;
    }

    /// <summary>
    /// Types the given number of correct letters and lets the rest fall to the lose line; the
    /// default of 4 gives a score of 4 and 0.04 experience.
    /// </summary>
    private static void PlayUntilLost(GameRun run, int letters = 4)
    {
        run.Click("PlayEasySolo");
        Assert.True(run.Until(() => Game.gameObject.activeSelf && Game.WordList.Sum(word => word.Letters.Count) >= letters));
        TypeLetters(run, letters);
        Assert.True(run.Until(() => Game.IsLose));
    }

    private static void TypeLetters(GameRun run, int count)
    {
        for (var i = 0; i < count; i++)
        {
            // Word.Current is the word being typed; when it is null the first word with letters
            // left is chosen, so each typed letter is correct.
            var word = Word.Current ?? Game.WordList.First(w => w.Letters.Count > 0);
            run.Type(word.CurrentLetter.LetterText.text.ToLower());
        }
    }

    private static DatabaseReference ProfileNode => FirebaseDatabase.DefaultInstance.RootReference.Child("ProfileData").Child(FirebaseAuthenticationManager.User.UserId);

    [Fact]
    public void OnlineStartTakesTheServerTimeInitializesTheServicesAndSignsInWithPlayGames()
    {
        var photo = new Uri(Path.Combine(Path.GetTempPath(), "photo.png"));
        // The handler is attached before sign-in and gives the signed-in user a photo URL, which
        // must then appear in the profile.
        using (var run = SignedIn(() => FirebaseAuth.DefaultInstance.StateChanged += (sender, args) => FirebaseAuth.DefaultInstance.CurrentUser.PhotoUrl = photo))
        {
            Assert.Equal(DatabaseManager.NetworkStateEnum.Online, DatabaseManager.Instance.NetworkState);
            // The clock comes from the server and must be within 5 seconds of the local clock.
            Assert.True(Math.Abs((DatabaseManager.CurrentTime - DateTime.Now).TotalSeconds) < 5);
            Assert.Same(PlayGamesPlatform.Instance, Social.Active);
            Assert.Equal("Player One", FirebaseAuthenticationManager.User.DisplayName);
            Assert.False(Menu.LoginButton.interactable);
            Assert.False(string.IsNullOrEmpty(FirebaseMessagingManager.Instance.RegistrationToken));
            Assert.Equal(LastFetchStatus.Success, FirebaseRemoteConfig.Info.LastFetchStatus);
            // The signed-in profile is saved to the database under the user's id.
            Assert.Contains("\"_userName\":\"Player One\"", ProfileNode.GetValueAsync().Result.GetRawJsonValue());
            Assert.Equal(photo.AbsoluteUri, ProfileData.Instance.ProfilePictureUrl);
        }
    }

    [Fact]
    public void AFailedSilentSignInLeavesTheLoginButtonWhichThenSignsIn()
    {
        // With silent sign-in failing, the menu shows with no user and an enabled login button;
        // clearing the flag and clicking it signs in.
        using (var run = new GameRun(online: true, beforeLoad: () => PlayGamesPlatform.SignInFails = true))
        {
            run.StartMenu();
            Assert.Null(FirebaseAuthenticationManager.User);
            Assert.True(Menu.LoginButton.interactable);
            PlayGamesPlatform.SignInFails = false;
            run.Click("LoginToGooglePlay");
            Assert.True(run.Until(() => FirebaseAuthenticationManager.User != null && !Menu.LoginButton.interactable));
            Assert.Equal("Player One", FirebaseAuthenticationManager.User.DisplayName);
        }
    }

    [Fact]
    public void ALostRunSavesTheProfilePostsTheScoreAndTheMenuListsTheTopThree()
    {
        using (var run = SignedIn())
        {
            PlayUntilLost(run);
            // The saved profile reaches 0.04 experience, one hundredth of the 4-letter score.
            Assert.True(run.Until(() => ProfileNode.GetValueAsync().Result.GetRawJsonValue().Contains("\"_experience\":0.04")));
            run.Click("ExitGame");
            // After the loss the leaderboard holds one entry: rank 1, the player, score 4.
            Assert.True(run.Until(() => Menu.gameObject.activeSelf && Menu.LeaderboardParent.childCount == 1));
            var item = Menu.LeaderboardParent.GetChild(0).GetComponent<LeaderboardItem>();
            Assert.Equal(new[] { "1", "Player One", "4" }, new[] { item.LeaderboardRankText.text, item.LeaderboardNameText.text, item.LeaderboardScoreText.text });
            // The menu text shows the integer part, 0 of 0.04, while the slider shows the exact
            // value.
            Assert.Equal("0/100", Menu.PlayerExperienceText.text);
            Assert.Equal(0.04f, Menu.ExperienceSlider.value, 3);
            // Opening the leaderboard prints the name and score separated by two spaces to the
            // console.
            Assert.Contains("Player One  4", GameRun.Printed(Menu.OpenLeaderboard));
        }
    }

    [Fact]
    public void TheBusyPanelShowsUntilASaveToTheDatabaseEnds()
    {
        using (var run = SignedIn())
        {
            var busy = GameRun.Panel<BusyPanel>();
            GameRun.Run(() => ProfileData.Instance.UpdateData("Ace", null, null));
            // The busy panel is already shown when UpdateData returns and hides once the save
            // finishes.
            Assert.True(busy.gameObject.activeSelf);
            Assert.True(run.Until(() => !busy.gameObject.activeSelf));
            Assert.Contains("\"_userName\":\"Ace\"", ProfileNode.GetValueAsync().Result.GetRawJsonValue());
            Assert.Equal("Ace", Menu.PlayerNameText.text);

            // Offline, the update still ends with the busy panel hidden and the new name shown.
            Application.internetReachability = NetworkReachability.NotReachable;
            GameRun.Run(() => ProfileData.Instance.UpdateData("Bea", null, null));
            Assert.True(run.Until(() => !busy.gameObject.activeSelf && Menu.PlayerNameText.text == "Bea"));
        }
    }

    [Fact]
    public void OnSignInTheNewerProfileWinsByLastUpdated()
    {
        using (var run = SignedIn())
        {
            var local = ProfileData.Instance;
            // The remote profile has LastUpdated 1, older than the local one, so loading keeps the
            // local instance and writes its LastUpdated back to the database.
            GameRun.Run(() => ProfileNode.SetRawJsonValueAsync("{\"_userName\":\"Player One\",\"_experience\":7.0,\"LastUpdated\":1}"));
            var loaded = false;
            GameRun.Run(() => ProfileData.Load(() => loaded = true));
            Assert.True(run.Until(() => loaded && ProfileNode.GetValueAsync().Result.GetRawJsonValue().Contains("\"LastUpdated\":" + local.LastUpdated)));
            Assert.Same(local, ProfileData.Instance);

            // Now the remote LastUpdated is 1000 ahead, so the remote profile wins and the menu
            // shows its level 3 and 42 experience.
            GameRun.Run(() => ProfileNode.SetRawJsonValueAsync("{\"_userName\":\"Player One\",\"_level\":3,\"_experience\":42.0,\"LastUpdated\":" + (local.LastUpdated + 1000) + "}"));
            GameRun.Run(() => ProfileData.Load());
            Assert.True(run.Until(() => Menu.PlayerExperienceText.text == "42/100"));
            Assert.Equal(3, ProfileData.Instance.Level);
        }
    }

    [Fact]
    public void AnAchievementIsReportedWhenItsRequirementIsMetAndNotAgain()
    {
        using (var run = SignedIn())
        {
            PlayGamesAchievement achievement = null;
            // Keeps the achievement object itself, so its completed flag can be watched as letters
            // are typed.
            PlayGamesPlatform.Instance.LoadAchievements(all => achievement = (PlayGamesAchievement)all.Single(a => a.id == "ACHIEVEMENT_ID_13"));
            run.Click("PlayHardSolo");
            // Up to 60 simulated seconds are allowed for 25 letters to be on screen in hard mode.
            Assert.True(run.Until(() => Game.gameObject.activeSelf && Game.WordList.Sum(word => word.Letters.Count) >= 25, 60f));
            TypeLetters(run, 24);
            Assert.False(achievement.completed);
            // The 24th correct letter leaves the achievement open and the 25th completes it.
            TypeLetters(run, 1);
            Assert.True(achievement.completed);
            Assert.Contains("ACHIEVEMENT_ID_13: done", GameRun.Printed(Menu.ShowAchievement));
        }
    }

    [Fact]
    public void CheckAchievementReturnsEarlyForUnknownCompletedOrUnmetAchievements()
    {
        using (var run = SignedIn())
        {
            var reports = 0;
            GameRun.Run(() =>
            {
                // An unknown id and a value of 49 both return without reporting.
                GooglePlayServiceManager.Instance.CheckAchievement("UNKNOWN", 1000, done => reports++, true);
                GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_14", 49, done => reports++, true);
            });
            run.Wait(1f);
            Assert.Equal(0, reports);
            // A value of 50 reports once; 60 afterwards reports nothing, as the achievement is
            // done.
            GameRun.Run(() => GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_14", 50, done => reports++, true));
            Assert.True(run.Until(() => reports == 1));
            GameRun.Run(() => GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_14", 60, done => reports++, true));
            run.Wait(1f);
            Assert.Equal(1, reports);
            // Without the last argument, ACHIEVEMENT_ID_12 at 350 also reports.
            GameRun.Run(() => GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_12", 350, done => reports++));
            Assert.True(run.Until(() => reports == 2));
        }
    }

    [Fact]
    public void AnOfflineReportWaitsForTheNetworkPanelToReconnectAndRunsOnce()
    {
        using (var run = SignedIn())
        {
            var reports = 0;
            Application.internetReachability = NetworkReachability.NotReachable;
            // Offline, the check opens the network panel and does not report.
            GameRun.Run(() => GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_15", 75, done => reports++, true));
            var network = GameRun.Panel<NetworkInfoPanel>();
            Assert.True(run.Until(() => network.gameObject.activeSelf));
            Assert.Equal(0, reports);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // Reachability is restored before the click, so TryAgain runs the pending report once;
            // a second TryAgain only hides the panel.
            run.Click("TryAgain");
            Assert.True(run.Until(() => reports == 1));
            GameRun.Run(network.TryAgain);
            Assert.True(run.Until(() => !network.gameObject.activeSelf));
            Assert.Equal(1, reports);
        }
    }

    [Fact]
    public void APublishedRemoteConfigValueIsWhatTheGameReads()
    {
        // Only ScorePerWord is published; SpeedIncrementPerSecond keeps 0.5.
        using (var run = SignedIn(() => FirebaseRemoteConfig.Publish("ScorePerWord", 2)))
        {
            Assert.Equal(2, GameConst.ScorePerWord);
            Assert.Equal(0.5, GameConst.SpeedIncrementPerSecond, 3);
            run.Click("PlayEasySolo");
            Assert.True(run.Until(() => Game.gameObject.activeSelf && Game.WordList.Count > 0));
            TypeLetters(run, 3);
            // Three letters score 2 each, 6 in all, since no multiplier applies this early.
            Assert.Equal("6", Game.ScoreText.text);
        }
    }

    [Fact]
    public void TheClockIsTheBackendsTimeAndTheFunctionAnswersIt()
    {
        using (var run = SignedIn())
        {
            var start = DatabaseManager.CurrentTime;
            run.Wait(3f);
            // The backend clock advances with simulated time, 3 seconds for a 3-second wait.
            Assert.Equal(3, (int)Math.Round((DatabaseManager.CurrentTime - start).TotalSeconds));
            string answer = null;
            GameRun.Run(() => FirebaseFunctionsManager.Instance.ExecuteFunction("GetServerTime", string.Empty, www => answer = www.text));
            Assert.True(run.Until(() => answer != null));
            // The function answers with seconds as decimal text, parsed with the invariant
            // culture.
            var seconds = double.Parse(answer, System.Globalization.CultureInfo.InvariantCulture);
            Assert.True(Math.Abs(seconds - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0) < 5);

            var time = DateTime.MinValue;
            // Breaking the function URL makes GetServerTime fail, yet it still calls back with a
            // time within 5 seconds of the local clock.
            FirebaseFunctionsManager.Instance.FunctionUrl += "missing/";
            GameRun.Run(() => DatabaseManager.Instance.GetServerTime(now => time = now));
            Assert.True(run.Until(() => Math.Abs((time - DateTime.Now).TotalSeconds) < 5));
        }
    }

    [Fact]
    public void StartedOfflineTryAgainLoadsTheOnlineManagersOnceTheNetworkIsBack()
    {
        using (var run = new GameRun(online: true, beforeLoad: () => Application.internetReachability = NetworkReachability.NotReachable))
        {
            run.StartMenu();
            var network = GameRun.Panel<NetworkInfoPanel>();
            var reconnected = 0;
            // The static event handler is dropped when the next GameRun resets the statics.
            NetworkInfoPanel.OnReconnected += () => reconnected++;
            GameRun.Run(() => GuiManager.Instance.ShowPanel<NetworkInfoPanel>());
            run.Click("TryAgain");
            // While still offline, TryAgain shows "Please Wait..." and disables the button, then
            // re-enables it with "Try Again" and leaves Social.Active null.
            Assert.Equal("Please Wait...", network.TryAgainButton.GetComponentInChildren<UnityEngine.UI.Text>().text);
            Assert.True(run.Until(() => network.TryAgainButton.interactable));
            Assert.Equal("Try Again", network.TryAgainButton.GetComponentInChildren<UnityEngine.UI.Text>().text);
            Assert.Null(Social.Active);

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            run.Click("TryAgain");
            // With the network back, TryAgain shows the loading panel, raises OnReconnected once,
            // starts the online managers, makes Play Games the active platform and signs a user
            // in.
            Assert.True(run.Until(() => GameRun.Panel<LoadingPanel>().gameObject.activeSelf));
            Assert.True(run.Until(() => reconnected == 1));
            Assert.True(FirebaseMessagingManager.Instance.OnlineInitialized && RewardManager.Instance.OnlineInitialized);
            Assert.Same(PlayGamesPlatform.Instance, Social.Active);
            Assert.NotNull(FirebaseAuthenticationManager.User);
        }
    }
}
