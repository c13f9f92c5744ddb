// Stand-in for Google Play Games' PlayGamesPlatform: one local player, scores and achievements in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance = new PlayGamesPlatform();
        public static bool SignInFails; // stand-in setting: sign-in fails and the player stays signed out
        public static bool DebugLogEnabled;

        private PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
        private HashSet<string> _authCodes = new HashSet<string>();
        private List<PlayGamesScore> _reports = new List<PlayGamesScore>();
        private List<PlayGamesAchievement> _achievements = Enumerable.Range(1, 15)
            .Select(i => new PlayGamesAchievement("ACHIEVEMENT_ID_" + i.ToString("00"))).ToList();

        public static PlayGamesPlatform Instance => _instance;
        public ILocalUser localUser => _localUser;

        /// <summary>
        /// The configuration is ignored here, while the real plugin keeps it for the client it
        /// builds.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = _instance;
            Log("activated");
            return _instance;
        }

        // True (once) for a server auth code this platform issued, with the player it was issued to.
        internal static bool TryRedeemAuthCode(string code, out string playerId, out string playerName)
        {
            bool known = code != null && _instance._authCodes.Remove(code);
            playerId = known ? _instance._localUser.id : null;
            playerName = known ? _instance._localUser.userName : null;
            return known;
        }

        internal static void Log(string message)
        {
            if (DebugLogEnabled)
            {
                Debug.Log("[Play Games] " + message);
            }
        }

        public bool IsAuthenticated()
        {
            return _localUser.authenticated;
        }

        public string GetServerAuthCode()
        {
            string code = IsAuthenticated() ? "4/" + Guid.NewGuid().ToString("N") : null;
            if (code != null)
            {
                _authCodes.Add(code);
            }
            return code;
        }

        /// <summary>
        /// Always empty here, where the real plugin gives the signed-in player's avatar URL.
        /// </summary>
        public string GetUserImageUrl()
        {
            return string.Empty;
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            DateTime now = DateTime.Now;
            // Only scores reported on this device to "LEADERBOARD_ID" are ranked, and the
            // collection argument is ignored, unlike the real plugin, which loads the board's rows
            // from the server.
            List<PlayGamesScore> ranked = _reports
                .Where(s => IsAuthenticated() && leaderboardId == "LEADERBOARD_ID" && (timeSpan == LeaderboardTimeSpan.AllTime
                    || (timeSpan == LeaderboardTimeSpan.Daily ? s.date.Date == now.Date : s.date > now.AddDays(-7))))
                .GroupBy(s => s.userID).Select(g => g.OrderByDescending(s => s.value).First())
                .OrderByDescending(s => s.value).ThenBy(s => s.date)
                .Select((s, i) => new PlayGamesScore(s.userID, s.value, s.date, i + 1)).ToList();
            int mine = ranked.FindIndex(s => s.userID == _localUser.id);
            int first = start == LeaderboardStart.PlayerCentered ? Math.Max(0, Math.Min(mine - rowCount / 2, ranked.Count - rowCount)) : 0;
            callback?.Invoke(new LeaderboardScoreData(leaderboardId, ranked.Skip(first).Take(rowCount).ToArray<IScore>()));
        }

        public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
        {
            callback?.Invoke(userIds == null || !userIds.Contains(_localUser.id)
                ? new IUserProfile[0] : new IUserProfile[] { _localUser });
        }

        /// <summary>
        /// Logs up to 100 top rows instead of showing the platform's leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            LoadScores(leaderboardId, LeaderboardStart.TopScores, 100, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data =>
            {
                Debug.Log("[Play Games] leaderboard " + leaderboardId + ": " + data.Scores.Length + " scores");
                foreach (IScore score in data.Scores)
                {
                    Debug.Log("  " + score.rank + ". " + (score.userID == _localUser.id ? _localUser.userName : score.userID) + "  " + score.formattedValue);
                }
            });
        }

        /// <summary>
        /// Logs every achievement instead of showing the platform's achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Debug.Log("[Play Games] achievements:");
            _achievements.ForEach(a => Debug.Log("  " + a.id + ": " + (a.completed ? "done" : "not done")));
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            PlayGamesAchievement achievement = _achievements.Find(a => a.id == achievementId);
            bool accepted = achievement != null && IsAuthenticated();
            if (accepted && progress > 0)
            {
                achievement.completed = true;
                Log(achievementId + " unlocked");
            }
            callback?.Invoke(accepted);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool accepted = IsAuthenticated() && board == "LEADERBOARD_ID";
            if (accepted)
            {
                _reports.Add(new PlayGamesScore(_localUser.id, score, DateTime.Now, 0));
                Log("score " + score + " reported");
            }
            callback?.Invoke(accepted);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(IsAuthenticated() ? _achievements.ToArray<IAchievement>() : new IAchievement[0]);
        }
    }
}
