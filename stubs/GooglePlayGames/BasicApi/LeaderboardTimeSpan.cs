// Stand-in for Google Play Games' LeaderboardTimeSpan: the period of the scores a leaderboard shows.
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily,
        Weekly,
        AllTime
    }
}
