using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    /// <summary>
    /// Cid is a single byte, so it holds 0 to 255.
    /// </summary>
    [Serializable]
    public class MetricCid
    {
        /// <summary>
        /// ROM server ID
        /// </summary>
        public uint RomNumber;

        /// <summary>
        /// Last CID value for server
        /// </summary>
        public byte Cid;
    }
}
