namespace QUAREVIA.Framework.Service.Queuing
{
    using System;

    /// <summary>
    /// Address of a unicast session.
    /// </summary>
    public class SessionInfo : ICloneable
    {
        /// <summary>Host name or address.</summary>
        public string HostName { get; set; }

        /// <summary>TCP port.</summary>
        public int Port { get; set; }

        /// <summary>
        /// A copy of the session info.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
