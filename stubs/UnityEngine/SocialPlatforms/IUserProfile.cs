// Stand-in for Unity's UnityEngine.SocialPlatforms.IUserProfile: a player as a social platform knows it.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }
}
