/*
 * Wraps one provisioning web service proxy and keeps the result of the last successful login,
 * which every interface here shares. Login registers the system first when its id is zero, then
 * stores the ProvisioningResult. Later calls take the session id and token from that result
 * through getSession, which throws AuthenticationRequiredException until Login succeeds and again
 * after Logout or invalidation. Service error codes go through checkError. Each BatchTask that
 * StartTask returns is given this instance.
 */
using System;
using System.Configuration;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Service.Provisioning.Configuration;
using QUAREVIA.Metadata.Service.Provisioning.WebService;
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Metadata.Service.ProvisioningContract.Login;
using QUAREVIA.Metadata.System.Provisioning.WSContract;

namespace QUAREVIA.Metadata.Service.Provisioning
{
    /// <summary>
    /// Provisioning of this system over the provisioning web service: login session, configuration,
    /// batch task reports and segments configuration. Named by the "provisioning" setting of the
    /// bootstrapper.settings section and created by ProvisioningManager. Every error code the
    /// service returns is thrown as the provisioning exception ErrorCodeMapping gives for it.
    /// </summary>
    internal sealed class ProvisioningWSImpl : IAuthentication, IConfiguration, IBatchReporter, ISegmentsConfiguration, IDisposable
    {
        /// <summary>
        /// Guards _provisioning during login, logout and invalidation; several readers such as
        /// GetLoginSessionKey and StartTask go through getSession without taking it.
        /// </summary>
        private readonly object _syncRoot = new object();
        private readonly IProvisioningWS _provisioningWS;
        private readonly BootstrapConfiguration _bootstrapConfig;
        /// <summary>
        /// Zero means the system is not registered yet. It starts as the bootstrap value and
        /// changes only through SetSystemId.
        /// </summary>
        private int _systemId;
        /// <summary>
        /// Null while no session is open. It is set only after the service reports the user as
        /// authenticated.
        /// </summary>
        private ProvisioningResult _provisioning;

        /// <summary>
        /// Reads the bootstrapper section from the application configuration and creates the real
        /// web service proxy; the internal constructor takes both from its caller instead.
        /// </summary>
        private ProvisioningWSImpl()
            : this((BootstrapConfiguration)ConfigurationManager.GetSection(BootstrapConfiguration.SECTION_KEY), new ProvisioningWS())
        {
        }

        internal ProvisioningWSImpl(BootstrapConfiguration bootstrapConfig, IProvisioningWS provisioningWS)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(provisioningWS, "provisioningWS");
            QUAREVIAUtils.VerifyArgumentNotNull(bootstrapConfig, "bootstrapConfig");
            _provisioningWS = provisioningWS;
            _bootstrapConfig = bootstrapConfig;
            _systemId = bootstrapConfig.SystemID;
        }

        #region IAuthentication

        /// <summary>
        /// A system not registered yet is registered first, under the same credentials, and its new
        /// id saved.
        /// </summary>
        public void Login(string userName, string password, int loginSessionKeyToReplace)
        {
            lock (_syncRoot)
            {
                // With id 0 the system is registered under the same credentials, its type code and
                // machine name. A failing error code throws before the id is saved. On success
                // SetSystemId persists the key, so the next start skips registration.
                if (_systemId == 0)
                {
                    RegisterSystemResult registration = _provisioningWS.RegisterSystem1x33(userName, password,
                        (int)_bootstrapConfig.SystemType, _bootstrapConfig.MachineName);
                    checkError(registration.ErrorCode, null);
                    Log.Info("[Provisioning] System registered as #{0}", registration.SystemKey);
                    SetSystemId(registration.SystemKey);
                }

                // Uses the id just registered when registration ran. loginSessionKeyToReplace is
                // passed through unchanged.
                ProvisioningResult result = _provisioningWS.Login_4x82(userName, password, _systemId,
                    _bootstrapConfig.MachineName, _bootstrapConfig.SoftwareVersion, loginSessionKeyToReplace);
                AuthenticationResult authentication = result.AuthenticationResult;
                if (!authentication.IsAuthenticated)
                {
                    // The count of active login sessions goes to the exception mapping together
                    // with the joined message arguments.
                    throw ErrorCodeMapping.CreateException(authentication.AuthenticationErrorCode, typeof(ProvisioningException),
                        authentication.ActiveLoginSessions, getMessage(authentication.ErrorMessageArguments));
                }
                // A refused login throws before this point, so any earlier session result stays in
                // place.
                _provisioning = result;
                Log.Info("[Provisioning] User {0} logged in, login session #{1}", userName, authentication.SessionID);
            }
        }

        public void Logout()
        {
            lock (_syncRoot)
            {
                AuthenticationResult session = getSession();
                // Cleared before the service call, so the local session is forgotten even when
                // checkError then throws on the logout error code.
                _provisioning = null;
                checkError(_provisioningWS.Logout(session.SessionID, session.SessionToken), null);
                Log.Info("[Provisioning] Login session #{0} logged out", session.SessionID);
            }
        }

        public int GetLoginSessionKey()
        {
            return getSession().SessionID;
        }

        public Guid GetLoginSessionToken()
        {
            return getSession().SessionToken;
        }

        public bool IsPasswordChangeNeeded()
        {
            AuthenticationResult session = getSession();
            // Requires an open session, unlike ChangePassword, which sends only the credentials.
            PasswordChangeNeededResult result = _provisioningWS.IsPasswordChangeNeeded(session.SessionID, session.SessionToken);
            checkError(result.ErrorCode, null);
            return result.IsPasswordChangeNeeded;
        }

        public void ChangePassword(string userName, string oldPassword, string newPassword)
        {
            ChangePasswordResult result = _provisioningWS.ChangePassword(userName, oldPassword, newPassword);
            // This check also passes the service's message arguments, so the exception text can
            // name the failure.
            checkError(result.ErrorCode, result.ErrorMessageArguments);
        }

        /// <summary>
        /// Forgets the current login session when it is the one that is no longer valid.
        /// </summary>
        public void InvalidateClientLoginSession(int sessionKey)
        {
            lock (_syncRoot)
            {
                // Clears the session only on a matching key, so a notice about an older session
                // does not drop the current one.
                if (_provisioning != null && _provisioning.AuthenticationResult.SessionID == sessionKey)
                {
                    Log.Warn("[Provisioning] Login session #{0} is no longer valid", sessionKey);
                    _provisioning = null;
                }
            }
        }

        #endregion

        #region IConfiguration

        /// <summary>
        /// The configuration provisioning gave this system and user at login.
        /// </summary>
        public string GetConfigurationXML()
        {
            lock (_syncRoot)
            {
                // Called only for its check: it throws when no session is open, before
                // ConfigurationXML would be read from null.
                getSession();
                return _provisioning.ConfigurationXML;
            }
        }

        public int GetSystemId()
        {
            return _systemId;
        }

        public void SetSystemId(int newSystemId)
        {
            // The key is saved to the bootstrap configuration first. If saving throws, the field
            // keeps the old id.
            _bootstrapConfig.SaveSystemId(newSystemId);
            _systemId = newSystemId;
        }

        public SystemTypeCode GetSystemType()
        {
            return _bootstrapConfig.SystemType;
        }

        public string GetSystemVersion()
        {
            return _bootstrapConfig.SoftwareVersion;
        }

        #endregion

        #region IBatchReporter

        /// <summary>
        /// Starts a batch task of this system. A task that cannot be started is handed back as a
        /// task that reports nothing, with the failure in its ErrorReport, so the batch runs on.
        /// </summary>
        public IBatchTask StartTask(int dqEventHistoryKey, int taskType, int? entityKey)
        {
            // Any exception here, including AuthenticationRequiredException when no one is logged
            // in, ends in the catch below.
            try
            {
                AuthenticationResult session = getSession();
                StartTaskResult result = _provisioningWS.StartTask(session.SessionID, session.SessionToken, _systemId,
                    dqEventHistoryKey, taskType, entityKey);
                checkError(result.ErrorCode, null);
                return new BatchTask(this, result.TaskKey);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "[Batch Reporter] Failed to start task. Task type: {0}; DQ event: {1}", taskType, dqEventHistoryKey);
                // The failure text is recorded through ReportError on the task instead of being
                // thrown to the caller.
                BatchTask task = new BatchTask(this, BatchTask.DUMMY_TASK_KEY);
                task.ReportError(string.Format("Failed to start task. Task type: {0}; DQ event: {1}; Exception: {2}", taskType, dqEventHistoryKey, exception));
                return task;
            }
        }

        internal void ReportTaskEvent(int taskKey, string description, string statusReport)
        {
            AuthenticationResult session = getSession();
            checkError(_provisioningWS.ReportTaskEvent(session.SessionID, session.SessionToken, taskKey, description, statusReport), null);
        }

        internal void EndTask(int taskKey)
        {
            AuthenticationResult session = getSession();
            checkError(_provisioningWS.EndTask(session.SessionID, session.SessionToken, taskKey), null);
        }

        #endregion

        #region ISegmentsConfiguration

        public string GetSegmentsConfiguration()
        {
            SegmentsConfigurationResult result = _provisioningWS.GetSegmentsConfiguration();
            checkError(result.ErrorCode, null);
            return result.SegmentsConfiguration;
        }

        #endregion

        public void Dispose()
        {
            // Only a proxy that implements IDisposable is disposed. No logout is sent to the
            // service.
            IDisposable disposable = _provisioningWS as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        private AuthenticationResult getSession()
        {
            // Reads the field once into a local, so a Logout that nulls it concurrently cannot
            // turn the null check and the use into a null dereference.
            ProvisioningResult provisioning = _provisioning;
            if (provisioning == null)
            {
                throw new AuthenticationRequiredException();
            }
            return provisioning.AuthenticationResult;
        }

        private static void checkError(ProvisioningErrorCode errorCode, string[] errorMessageArguments)
        {
            if (errorCode != ProvisioningErrorCode.NoError)
            {
                // No active-session count is passed here. That count is supplied only by a failed
                // login.
                throw ErrorCodeMapping.CreateException(errorCode, typeof(ProvisioningException), null, getMessage(errorMessageArguments));
            }
        }

        private static string getMessage(string[] errorMessageArguments)
        {
            // Joins the arguments with spaces, so { "a", "b" } gives "a b"; null or an empty array
            // gives null.
            return errorMessageArguments == null || errorMessageArguments.Length == 0
                ? null
                : string.Join(" ", errorMessageArguments);
        }
    }
}
