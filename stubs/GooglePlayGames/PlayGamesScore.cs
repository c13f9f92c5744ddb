// Stand-in for Google Play Games' PlayGamesScore: one reported score, ranked when read from a leaderboard.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesScore : IScore
    {
        internal PlayGamesScore(string userID, long value, DateTime date, int rank)
        {
            this.userID = userID;
            this.value = value;
            this.date = date;
            this.rank = rank;
        }

        public string userID { get; }
        public long value { get; }
        public DateTime date { get; }
        public int rank { get; }
        public string formattedValue => value.ToString();
    }
}
