/*
 * Serializable result that carries a list of server names as a public string array.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class AuthorizationResult
    {
        public string[] Servers;

    }

}
