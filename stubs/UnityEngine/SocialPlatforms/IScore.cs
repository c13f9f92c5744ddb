// Stand-in for Unity's UnityEngine.SocialPlatforms.IScore: one entry of a leaderboard.
namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        string userID { get; }
        int rank { get; }
        string formattedValue { get; }
    }
}
