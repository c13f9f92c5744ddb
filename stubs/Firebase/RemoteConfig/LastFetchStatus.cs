// Stand-in for Firebase's LastFetchStatus: how the last remote config fetch ended.
namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }
}
