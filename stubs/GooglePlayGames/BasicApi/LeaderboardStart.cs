// Stand-in for Google Play Games' LeaderboardStart: which rows of a leaderboard to load.
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores,
        PlayerCentered
    }
}
