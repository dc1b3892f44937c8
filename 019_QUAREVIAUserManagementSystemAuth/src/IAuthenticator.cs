/*
 * Remote contract for client login, logout and session upkeep, plus lookups of server lists, users
 * and clients. Logins return AuthenticationResult, and replacing a session returns
 * ReplaceLoginSessionResult. Of the calls that take clientRomNumber, all but
 * ReportAdditionalLoginInfo also take a sessionInfo byte array, so a caller needs both values to
 * use them.
 */
namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    public interface IAuthenticator
    {
        /// <summary>
        /// Two login forms: raw password bytes, or a password hash together with a mangled password
        /// hash.
        /// </summary>
        AuthenticationResult Authenticate(string user, byte[] password);
        AuthenticationResult Authenticate(string user, byte[] passwordHash, byte[] mangledPasswordHash);
        void ReportAdditionalLoginInfo(uint clientRomNumber, uint loginServerRomNumber, uint externalIpAddr, uint internalIpAddr, string clientHostName);
        void ReportClientHostName(uint clientRomNumber, byte[] sessionInfo, string clientHostName);
        void LogOut(uint clientRomNumber, byte[] sessionInfo);
        void UnlockClient(uint clientRomNumber, byte[] sessionInfo);
        /// <summary>
        /// The second ChangePassword overload also takes the old mangled hash, matching the
        /// two-hash login form.
        /// </summary>
        void ChangePassword(string login, byte[] oldPasswordHash, byte[] newPasswordHash);
        void ChangePassword(string login, byte[] oldPasswordHash, byte[] oldMangledPasswordHash, byte[] newPasswordHash);
        ReplaceLoginSessionResult ReplaceLoginSession(string login, byte[] password);
        ReplaceLoginSessionResult ReplaceLoginSession(string login, byte[] passwordHash, byte[] mangledPasswordHash);
        /// <summary>
        /// This overload names the session by client rom number and identifies the requestor by
        /// system id and auth key, with a reason, instead of using credentials.
        /// </summary>
        ReplaceLoginSessionResult ReplaceLoginSession(uint clientRom, uint requestorSystemId, string requestorAuthKey, string reason);
        /// <summary>
        /// The server list requests take no arguments and return plain strings, except news
        /// servers, which come back as NewsServerInfo records.
        /// </summary>
        string[] RequestListOfAuthenticationServers();
        NewsServerInfo[] RequestListOfNewsServers();
        string[] RequestListOfHeatmapServers();
        string[] RequestListOfBalancingServers();
        /// <summary>
        /// Users are listed per LAN rom number, and clients per server rom number.
        /// </summary>
        string[] RequestListOfUsers(uint lanRomNumber);
        ClientInfoExt[] RequestListOfClients(uint serverRomNumber);
        void UpdateClientOSVersion(uint clientRomNumber, string osVersion, byte[] sessionInfo);
        PrivatePathInfo RequestPrivateFolderPath(uint clientRomNumber, byte[] sessionInfo);
        SupplementaryInfo RequestSupplementaryInfo(uint clientRomNumber, byte[] sessionInfo);
        void ReportClientVersion(uint clientRomNumber, byte[] sessionInfo, SoftwareVersion version);
    }
}
