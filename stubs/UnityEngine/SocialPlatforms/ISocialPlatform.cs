// Stand-in for Unity's UnityEngine.SocialPlatforms.ISocialPlatform: the platform that Social hands on to.
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}
