// Stand-in for Firebase's DependencyStatus: whether the SDK's dependencies are usable.
namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }
}
