/*
 * Contract for authorizing a client on a given server with its session bytes, and for looking up
 * LAN and client records.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    public interface IAuthorizationHandler
    {
        AuthorizationResult AuthorizeClient(uint clientRomNumber, uint serverRomNumber, byte[] sessionInfo);
        LanInfo RequestLanInfo(uint serverRomNumber);
        /// <summary>
        /// Obsolete: calls still compile, with a warning; RequestClientInfoExt returns
        /// ClientInfoExt instead.
        /// </summary>
        [Obsolete("Use RequestClientInfoExt")]
        ClientInfo RequestClientInfo(uint clientRomNumber);
        ClientInfoExt RequestClientInfoExt(uint clientRomNumber);
    }
}
