// Stand-in for Google Play Games' LeaderboardScoreData: the rows a LoadScores call returns.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class LeaderboardScoreData
    {
        internal LeaderboardScoreData(string id, IScore[] scores)
        {
            Id = id;
            Scores = scores;
        }

        public string Id { get; }
        public IScore[] Scores { get; }
    }
}
