using System;
namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    /// <summary>
    /// Only DataServerType is nullable, so it alone can be left unset as distinct from 0. The enum
    /// fields always carry a value, which is 0 when unset.
    /// </summary>
    [Serializable]
    public class ServerEnablementUpdate
    {
        /// <summary>
        /// Locates the data/login server ROM id
        /// </summary>
        public uint ServerRomNumber;

        /// <summary>
        /// Defines for which LAN id to update 
        /// </summary>
        public uint LanRomNumber;

        /// <summary>
        /// Possible class of service name to update
        /// </summary>
        public string ClassOfService;

        /// <summary>
        /// Possible new settings for online state
        /// </summary>
        public OnlineServerState OnlineState;

        /// <summary>
        /// Possible new settings for active state
        /// </summary>
        public ActiveServerState ActiveState;
        /// <summary>
        /// New external host name
        /// </summary>
        public string ExternalHostname;

        /// <summary>
        /// New internal host name
        /// </summary>
        public string InternalHostname;

        /// <summary>
        /// New data server type
        /// </summary>
        public byte? DataServerType;
    }
}
