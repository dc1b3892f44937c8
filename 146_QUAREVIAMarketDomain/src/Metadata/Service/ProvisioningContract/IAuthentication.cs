using System;

namespace QUAREVIA.Metadata.Service.ProvisioningContract
{
    /// <summary>
    /// Login to provisioning and the login session it gives.
    /// </summary>
    public interface IAuthentication
    {
        /// <summary>
        /// Logs in; <paramref name="loginSessionKeyToReplace"/> names an active session this login
        /// replaces (0 for none). Failures are thrown as provisioning exceptions.
        /// </summary>
        void Login(string userName, string password, int loginSessionKeyToReplace);

        /// <summary>Ends the current login session.</summary>
        void Logout();

        /// <summary>Gets the key of the current login session.</summary>
        int GetLoginSessionKey();

        /// <summary>Gets the token of the current login session.</summary>
        Guid GetLoginSessionToken();

        /// <summary>Tells whether the user must change the password.</summary>
        bool IsPasswordChangeNeeded();

        /// <summary>Changes the password; failures are thrown as provisioning exceptions.</summary>
        void ChangePassword(string userName, string oldPassword, string newPassword);

        /// <summary>Drops a client login session that is no longer valid.</summary>
        void InvalidateClientLoginSession(int sessionKey);
    }
}
