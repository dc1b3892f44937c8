using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    /// <summary>
    /// Settings the server returns to a client. Status shows whether the remaining fields were
    /// filled.
    /// </summary>
    [Serializable()]
    public class SupplementaryInfo
    {
        /// <summary>
        /// TRUE for Internet farm client
        /// </summary>
        public bool IsInternetFarm;
        /// <summary>
        /// TRUE, if data line format is SSF dataline format
        /// </summary>
        public bool IsSsfDataLineFormat;
        /// <summary>
        /// Time in seconds while Client should wait for acknowledgement from Server.
        /// </summary>
        public int AcknowledgeTime;
        /// <summary>
        /// Time in seconds before client disconnection in case notification is not delivered.
        /// </summary>
        public int DisconnectTime;

        /// <summary>
        /// Indicates whether client should use FastState replication to reconnect.
        /// </summary>
        public bool UseFSReplication;

        /// <summary>
        /// Indicates whether ITL BarDisk caching on Client should be disabled regardless to file found there
        /// </summary>
        public bool ItlBarDiskCachingOverride;

        /// <summary>
        /// Lowest Client version for BarDisk caching
        /// </summary>
        public string LowestClientVersionForBarDiskCaching;

        /// <summary>
        /// The period of client checking for real time data delay on client (sec).
        /// </summary>
        public int RealTimeDataDelayCheck;

        /// <summary>
        /// The threshold (in seconds) of accumulated real time data delay to switch to the faster mode of real-time data (low watermark).
        /// </summary>
        public int RealTimeDataDelayLowWaterMark;

        /// <summary>
        /// The threshold (in seconds) of accumulated real time data delay to sthitch to the original mode of real-time data (high watermark).
        /// </summary>
        public int RealTimeDataDelayHighWaterMark;

        /// <summary>
        /// The delay (in seconds) for the prite client after subscription (All client) or SU (saved/favorites).
        /// </summary>
        public int ClientMemoryImageDelaySeconds;

        /// <summary>
        /// CSpec Local path
        /// </summary>
        public string CSpecLocalPath;

        /// <summary>
        /// CSpec UNC path
        /// </summary>
        public string CSpecUncPath;
        /// <summary>
        /// Any value other than Success may leave the other fields at their defaults.
        /// </summary>
        public RequestStatus Status;
    }
}
