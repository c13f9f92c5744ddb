// Stand-in for Google Play Games' PlayGamesAchievement: one standard achievement, locked or unlocked.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesAchievement : IAchievement
    {
        internal PlayGamesAchievement(string id)
        {
            this.id = id;
        }

        public string id { get; }
        public bool completed { get; internal set; }
    }
}
