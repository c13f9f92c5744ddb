/*
 * Supplies in-app default values for remote config and, when online, fetches the remote values
 * once and activates them if the fetch succeeded. The constructor builds the defaults, and
 * Initialize installs them while IsInitialized is false. Initialize then starts the fetch and
 * calls base.Initialize only inside the fetch callback, so on the first online run initialization
 * completes after the fetch result is known. Offline runs, and online runs after the first,
 * complete straight away. GetValue reads the active value, which is the default until a fetched
 * set has been activated.
 */
using System;
using System.Collections.Generic;
using Firebase.Extensions;
using Firebase.RemoteConfig;
using QualeMex.Assets.Scripts.Managers;

public class FirebaseRemoteConfigManager : Manager<FirebaseRemoteConfigManager>
{
    /// <summary>
    /// Keys with their fallback values. Achievements holds a JSON document of achievement ids and
    /// requirements, which GooglePlayServiceManager.CheckAchievement parses into an Achievement.
    /// </summary>
    public Dictionary<string, object> Default;
    public FirebaseRemoteConfigManager()
    {
        this.Default = new Dictionary<string, object>()
        {
            {"SpeedIncrementPerSecond", 0.5f},
            {"ExperienceScoreMultiplier", 0.01f},
            {"ScorePerWord", 1},
            {"Achievements", "{\"AchievementItemList\":[{\"AchievementId\":\"ACHIEVEMENT_ID_01\",\"AchievementRequirement\":300},{\"AchievementId\":\"ACHIEVEMENT_ID_02\",\"AchievementRequirement\":500},{\"AchievementId\":\"ACHIEVEMENT_ID_03\",\"AchievementRequirement\":1000},{\"AchievementId\":\"ACHIEVEMENT_ID_04\",\"AchievementRequirement\":10000},{\"AchievementId\":\"ACHIEVEMENT_ID_05\",\"AchievementRequirement\":50000},{\"AchievementId\":\"ACHIEVEMENT_ID_06\",\"AchievementRequirement\":100000},{\"AchievementId\":\"ACHIEVEMENT_ID_07\",\"AchievementRequirement\":100},{\"AchievementId\":\"ACHIEVEMENT_ID_08\",\"AchievementRequirement\":250},{\"AchievementId\":\"ACHIEVEMENT_ID_09\",\"AchievementRequirement\":350},{\"AchievementId\":\"ACHIEVEMENT_ID_10\",\"AchievementRequirement\":100},{\"AchievementId\":\"ACHIEVEMENT_ID_11\",\"AchievementRequirement\":250},{\"AchievementId\":\"ACHIEVEMENT_ID_12\",\"AchievementRequirement\":350},{\"AchievementId\":\"ACHIEVEMENT_ID_13\",\"AchievementRequirement\":25},{\"AchievementId\":\"ACHIEVEMENT_ID_14\",\"AchievementRequirement\":50},{\"AchievementId\":\"ACHIEVEMENT_ID_15\",\"AchievementRequirement\":75}]}"}
        };
    }

    public override void Initialize()
    {
        if (!IsInitialized)
        {
            // Defaults are set only before initialization, so repeated calls don't reinstall them.
            FirebaseRemoteConfig.SetDefaults(Default);
        }
        if (DatabaseManager.Instance.NetworkState == DatabaseManager.NetworkStateEnum.Online)
        {
            if (!OnlineInitialized)
            {
                OnlineInitialized = true;
                // A zero cache expiration asks for fresh values instead of cached ones; the
                // service may still throttle the request, a case handled in the switch below.
                FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWithOnMainThread(fetchTask =>
                {
                    // If the most recently fetched config is available,
                    // set it as active and retrieve the values from it.
                    if (fetchTask.IsCanceled)
                    {
                        Debug("Fetch canceled.");
                    }
                    else if (fetchTask.IsFaulted)
                    {
                        Debug("Fetch encountered an error.");
                    }
                    else if (fetchTask.IsCompleted)
                    {
                        Debug("Fetch completed successfully!");
                    }

                    // The outcome is taken from Info.LastFetchStatus, not from the task. Only
                    // Success activates the fetched values; Failure and Pending keep the values
                    // already active.
                    var info = FirebaseRemoteConfig.Info;
                    switch (info.LastFetchStatus)
                    {
                        case LastFetchStatus.Success:
                            FirebaseRemoteConfig.ActivateFetched();
                            Debug(String.Format("Remote data loaded and ready (last fetch time {0}).", info.FetchTime));
                            break;
                        case LastFetchStatus.Failure:
                            switch (info.LastFetchFailureReason)
                            {
                                case FetchFailureReason.Error:
                                    Debug("Fetch failed for unknown reason");
                                    break;
                                case FetchFailureReason.Throttled:
                                    Debug("Fetch throttled until " + info.ThrottledEndTime);
                                    break;
                            }

                            break;
                        case LastFetchStatus.Pending:
                            Debug("Latest Fetch call still pending.");
                            break;
                    }
                    // Reached for every outcome the callback sees, including cancel and failure,
                    // so a failed fetch still completes initialization.
                    base.Initialize();
                });
            }
            else
            {
                // Online calls after the first skip the fetch and complete at once.
                base.Initialize();
            }
        }
        else
        {
            base.Initialize();
        }
    }

    public ConfigValue GetValue(string parameter)
    {
        return FirebaseRemoteConfig.GetValue(parameter);
    }
}
