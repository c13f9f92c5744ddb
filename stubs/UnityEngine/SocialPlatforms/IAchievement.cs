// Stand-in for Unity's UnityEngine.SocialPlatforms.IAchievement: one achievement and its state.
namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }
}
