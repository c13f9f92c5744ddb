// Stand-in for Firebase's FetchFailureReason: why the last remote config fetch failed.
namespace Firebase.RemoteConfig
{
    public enum FetchFailureReason
    {
        Error,
        Throttled
    }
}
