/*
 * Implements ISessionManager on top of an IAuthentication and passes the session key, the session
 * token and invalidation through to it. Validation does not consult the authentication object:
 * ValidateClientLoginSession ignores its arguments and returns SessionVerified for every call.
 */
using System;
using QUAREVIA.Framework.Core.MessageProcessorContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Service.ProvisioningContract;

namespace QUAREVIA.Metadata.Service.Provisioning
{
    public class SessionManagerImpl : ISessionManager
    {
        private readonly IAuthentication _authentication;

        public SessionManagerImpl(IAuthentication authentication)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(authentication, "authentication");
            _authentication = authentication;
        }

        int ISessionManager.ClientROM
        {
            // ClientROM is answered with the login session key from the authentication object.
            get { return _authentication.GetLoginSessionKey(); }
        }

        Guid ISessionManager.LoginSessionToken
        {
            get { return _authentication.GetLoginSessionToken(); }
        }

        ValidationResult ISessionManager.ValidateClientLoginSession(int sessionKey, int systemId, Guid sessionToken, bool channelChanged)
        {
            return ValidationResult.SessionVerified;
        }

        void ISessionManager.InvalidateClientLoginSession(int sessionKey)
        {
            _authentication.InvalidateClientLoginSession(sessionKey);
        }
    }
}
