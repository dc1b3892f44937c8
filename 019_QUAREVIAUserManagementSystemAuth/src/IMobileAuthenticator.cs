/*
 * Extends IAuthenticator with a mobile login by user name and password hash, and a report of
 * device type, OS and version.
 */
namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    public interface IMobileAuthenticator : IAuthenticator
    {
        void UpdateMobileInfo(uint clientRomNumber, byte[] sessionInfo, string deviceType, string os, string version);
        AuthenticationResult AuthenticateMobile(string userName, byte[] passwordHash);
    }
}
