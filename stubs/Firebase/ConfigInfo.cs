// Stand-in for Firebase Remote Config: ConfigInfo, the outcome of the last fetch, and its enums
// LastFetchStatus and FetchFailureReason.
using System;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending,
    }

    public enum FetchFailureReason
    {
        Invalid,
        Throttled,
        Error,
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; }

        public FetchFailureReason LastFetchFailureReason { get; internal set; }

        public DateTime FetchTime { get; internal set; }

        public DateTime ThrottledEndTime { get; internal set; }
    }
}
