/*
 * Wraps Play Games sign-in, achievements and leaderboards. An online Initialize configures and
 * activates the platform once. Login tests the connection, authenticates the local user, exchanges
 * the server auth code for a Firebase credential and caches the player's achievements.
 * CheckAchievement uses that cache and the Achievements remote config to report progress only when
 * a value reaches an achievement's requirement. UpdateScore posts a score to a leaderboard.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using Firebase.Auth;

public class GooglePlayServiceManager : Manager<GooglePlayServiceManager>
{
    /// <summary>
    /// Refilled on each successful Login and empty before then, so CheckAchievement reports nothing
    /// until achievements have loaded.
    /// </summary>
    private List<PlayGamesAchievement> _achievementList = new List<PlayGamesAchievement>();

    public override void Initialize()
    {
        if (DatabaseManager.Instance.NetworkState == DatabaseManager.NetworkStateEnum.Online && !OnlineInitialized)
        {
            OnlineInitialized = true;
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
                .Builder()
                .RequestServerAuthCode(false)
                .RequestEmail()
                .RequestIdToken()
                .Build();

            PlayGamesPlatform.InitializeInstance(config);
            // Play Games logging follows Unity's debug-build flag.
            PlayGamesPlatform.DebugLogEnabled = UnityEngine.Debug.isDebugBuild;
            PlayGamesPlatform.Activate();
        }

        base.Initialize();
    }

    public void CheckAchievement(string id, int value, Action<bool> onReportCompleted, bool testConnection = false)
    {
        PlayGamesAchievement achieve = null;
        foreach (var item in _achievementList)
        {
            if (item.id == id)
            {
                achieve = item;
                break;
            }
        }

        // Unknown ids and achievements already completed return without calling onReportCompleted.
        if (achieve == null || achieve.completed)
        {
            return;
        }
        
        // The achievement table is parsed from remote config the first time it is needed and kept
        // on RewardManager. A value that won't parse returns early.
        if (Singleton<RewardManager>.Instance.Achievement == null)
        {
            Singleton<RewardManager>.Instance.Achievement = JsonUtility.FromJson<Achievement>(
                Singleton<FirebaseRemoteConfigManager>.Instance.GetValue("Achievements").StringValue);
            if (Singleton<RewardManager>.Instance.Achievement == null)
            {
                return;
            }
        }
        
        var achievement = Singleton<RewardManager>.Instance.Achievement.GetAchievementItem(id);
        if (achievement == null)
        {
            return;
        }
        
        // Progress is reported only at or above the requirement. With a requirement of 300, a
        // value of 299 does nothing and 300 reports 300.
        if (value >= achievement.AchievementRequirement)
        {
            if (testConnection)
            {
                DatabaseManager.Instance.TestConnection(online =>
                {
                    if (online)
                    {
                        PlayGamesPlatform.Instance.ReportProgress(id, value, onReportCompleted);
                    }
                    else
                    {
                        // When offline, the report waits for NetworkInfoPanel's reconnect event,
                        // and the panel is shown to the user.
                        NetworkInfoPanel.OnReconnected += () =>
                        {
                            PlayGamesPlatform.Instance.ReportProgress(id, value, onReportCompleted);
                        };
                        GuiManager.Instance.ShowPanel<NetworkInfoPanel>();
                    }
                });
            }
            else
            {
                PlayGamesPlatform.Instance.ReportProgress(id, value, onReportCompleted);
            }
        }
    }
    
    public static void Login(UnityAction<System.Threading.Tasks.Task> onLoginCompleted)
    {
        DatabaseManager.Instance.TestConnection(online =>
        {
            if (online)
            {
                Social.localUser.Authenticate(
                    (bool success, string code) =>
                    {
                        GooglePlayServiceManager.Instance.Debug(code);
                        if (success)
                        {
                            // The server auth code from Play Games becomes a Firebase credential
                            // for sign-in. Achievements load alongside that sign-in without
                            // waiting for it.
                            Credential credential =
                                PlayGamesAuthProvider.GetCredential(PlayGamesPlatform.Instance.GetServerAuthCode());
                         GooglePlayServiceManager.Instance.Debug(credential);
                            FirebaseAuthenticationManager.Instance.LoginWithCredential(credential,
                                onLoginCompleted);
                         PlayGamesPlatform.Instance.LoadAchievements(achievements =>
                         {
                             // The cache is cleared and refilled each time achievements load, so
                             // it matches the latest list.
                             GooglePlayServiceManager.Instance._achievementList.Clear();
                             foreach (var achievement in achievements)
                             {
                                 GooglePlayServiceManager.Instance._achievementList.Add((PlayGamesAchievement) achievement);
                             }
                         });
                        }
                        else
                        {
                            // Failed authentication and having no connection both call back with
                            // null instead of a task.
                            onLoginCompleted?.Invoke(null);
                        }
                    });
            }
            else
            {
                onLoginCompleted?.Invoke(null);
            }
        });
    }

    public void UpdateScore(string id, long score, Action<bool> callback)
    {
        PlayGamesPlatform.Instance.ReportScore(score, id, callback);
    }
}
