// Stand-in for Google Play Games' LeaderboardCollection: whose scores a leaderboard shows.
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public,
        Social
    }
}
