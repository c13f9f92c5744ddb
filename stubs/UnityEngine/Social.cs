// Stand-in for Unity's UnityEngine.Social: the active social platform (set by PlayGamesPlatform.Activate).
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser => Active.localUser;
    }
}
