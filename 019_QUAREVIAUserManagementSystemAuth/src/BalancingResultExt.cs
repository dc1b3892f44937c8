/*
 * Serializable counterpart of BalancingResult whose Servers array holds ServerInfoExt records
 * instead of ServerInfo.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class BalancingResultExt
    {
        private ServerInfoExt[] _servers;

        public ServerInfoExt[] Servers
        {
            get { return _servers; }
            set { _servers = value; }
        }
    }
}
