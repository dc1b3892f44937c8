/*
 * Serializable result carrying an array of ServerInfo records for balancing.
 */
using System;


namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class BalancingResult
    {

        public ServerInfo[] Servers;
    }
}
