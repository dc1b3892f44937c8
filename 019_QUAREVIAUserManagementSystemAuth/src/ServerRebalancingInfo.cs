/*
 * Describes a server for rebalancing by location, host name and data server type.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class ServerRebalancingInfo
    {
        private string m_locationName;
        private string m_hostName;
        /// <summary>
        /// Defaults to the DataServerType value for 0 until set.
        /// </summary>
        private DataServerType m_serverType;

        /// <summary>
        /// ctor
        /// </summary>
        public ServerRebalancingInfo()
        {

        }

        //Properties
        public string LocationName
        {
            get { return m_locationName; }
            set { m_locationName = value; }
        }

        public string HostName
        {
            get { return m_hostName; }
            // Stored as given, with no check for null or empty names.
            set { m_hostName = value; }
        }

        public DataServerType ServerType
        {
            get { return m_serverType; }
            set { m_serverType = value; }
        }
    }
}
