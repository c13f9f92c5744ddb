// Stand-in for Firebase's ConfigInfo: the outcome of the last remote config fetch.
using System;

namespace Firebase.RemoteConfig
{
    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;

        public FetchFailureReason LastFetchFailureReason { get; internal set; }

        public DateTime FetchTime { get; internal set; }

        public DateTime ThrottledEndTime { get; internal set; }
    }
}
