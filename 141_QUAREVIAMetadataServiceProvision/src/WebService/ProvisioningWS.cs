/*
 * Calls the remote provisioning operations over SOAP from strongly typed methods. The constructor
 * sets the service address once, and every call goes to it. Each method puts its arguments into an
 * object array in parameter order and hands that array and its operation name to the inherited
 * Invoke. It then casts the first element of the reply array to its declared return type. No state
 * is shared between calls except the inherited client settings, such as Url.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.System.Provisioning.WSContract;

namespace QUAREVIA.Metadata.Service.Provisioning.WebService
{
    /// <summary>
    /// SOAP client of the provisioning web service (document/literal over HTTP). The service
    /// address is the ProvisioningWSUrl setting of this assembly.
    /// </summary>
    [WebServiceBinding(Name = "ProvisioningWSSoap", Namespace = NAMESPACE)]
    public class ProvisioningWS : SoapHttpClientProtocol, IProvisioningWS
    {
        /// <summary>
        /// XML namespace of the service's messages; each SOAP action is this namespace followed by
        /// the operation name.
        /// </summary>
        public const string NAMESPACE = "http://www.quarevia.com/Metadata/System/Provisioning/WS/";

        /// <summary>
        /// Creates the client for the address in the settings.
        /// </summary>
        public ProvisioningWS()
        {
            // The address is read only here, so a later change to the setting does not affect an
            // instance already built; callers can still assign Url themselves afterwards.
            Url = Properties.Settings.Default.ProvisioningWSUrl;
        }

        /// <summary>
        /// RequestNamespace and ResponseNamespace qualify the request and response elements with
        /// the service namespace; if they differ from what the server expects, the arguments and
        /// results will not bind.
        /// </summary>
        [SoapDocumentMethod(NAMESPACE + "GetAvailableUpdates", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public GetAvailableUpdatesResult GetAvailableUpdates(string userName, string password, int systemID, string currentSoftwareVersion)
        {
            // Invoke looks up this method's SOAP metadata by the name given, so the string must
            // match the C# method name; the array order must match the parameter order, because
            // the elements are serialized in that order.
            return (GetAvailableUpdatesResult)Invoke("GetAvailableUpdates", new object[] { userName, password, systemID, currentSoftwareVersion })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "GetPasswordRequirements", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public PasswordRequirementsResult GetPasswordRequirements(string username, string password)
        {
            // Element zero of the array that Invoke returns is the operation's return value; a
            // reply of another type makes the cast throw InvalidCastException.
            return (PasswordRequirementsResult)Invoke("GetPasswordRequirements", new object[] { username, password })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "GetPasswordRequirementsByLoginSession", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public PasswordRequirementsResult GetPasswordRequirementsByLoginSession(int loginSessionKey, Guid loginSessionToken)
        {
            // The session key and token pair identifies an existing login session instead of a
            // user name and password.
            return (PasswordRequirementsResult)Invoke("GetPasswordRequirementsByLoginSession", new object[] { loginSessionKey, loginSessionToken })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "Login_3x40", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public ProvisioningResult Login_3x40(string identity, string password, int systemID, string machineName, string softwareVersion, int loginSessionKeyToReplace)
        {
            // The server's reply to this operation is read as a ProvisioningResult.
            return (ProvisioningResult)Invoke("Login_3x40", new object[] { identity, password, systemID, machineName, softwareVersion, loginSessionKeyToReplace })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "Login_4x82", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public ProvisioningResult Login_4x82(string identity, string password, int systemID, string machineName, string softwareVersion, int loginSessionKeyToReplace)
        {
            // Takes the same arguments in the same order as Login_3x40; only the operation name
            // sent to the server differs.
            return (ProvisioningResult)Invoke("Login_4x82", new object[] { identity, password, systemID, machineName, softwareVersion, loginSessionKeyToReplace })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "Logout", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public ProvisioningErrorCode Logout(int sessionID, Guid sessionToken)
        {
            // The result comes back as an enum value, so the cast unboxes it; a SOAP fault from
            // the server is raised as an exception instead of being returned as an error code.
            return (ProvisioningErrorCode)Invoke("Logout", new object[] { sessionID, sessionToken })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "RegisterSystem1x33", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public RegisterSystemResult RegisterSystem1x33(string identity, string password, int systemTypeCode, string machineName)
        {
            // The request carries a system type code rather than a system ID.
            return (RegisterSystemResult)Invoke("RegisterSystem1x33", new object[] { identity, password, systemTypeCode, machineName })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "RefreshProvisioning_1x33", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public ProvisioningResult RefreshProvisioning_1x33(int loginSessionKey, Guid loginSessionToken)
        {
            // Sends only the session pair, so the session must already come from a login.
            return (ProvisioningResult)Invoke("RefreshProvisioning_1x33", new object[] { loginSessionKey, loginSessionToken })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "RefreshProvisioning_4x82", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public ProvisioningResult RefreshProvisioning_4x82(int loginSessionKey, Guid loginSessionToken)
        {
            // Takes the same arguments as RefreshProvisioning_1x33 and differs only in the
            // operation name.
            return (ProvisioningResult)Invoke("RefreshProvisioning_4x82", new object[] { loginSessionKey, loginSessionToken })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "ValidateLoginSession1x19", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public ProvisioningResult ValidateLoginSession1x19(int clientLoginSessionKey, Guid clientLoginSessionToken, int rtsSystemKey)
        {
            // The third argument is a separate system key sent along with the client's session
            // pair.
            return (ProvisioningResult)Invoke("ValidateLoginSession1x19", new object[] { clientLoginSessionKey, clientLoginSessionToken, rtsSystemKey })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "ChangePassword", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public ChangePasswordResult ChangePassword(string username, string oldPassword, string newPassword)
        {
            // Both the old and the new password are sent in the same request.
            return (ChangePasswordResult)Invoke("ChangePassword", new object[] { username, oldPassword, newPassword })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "IsPasswordChangeNeeded", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public PasswordChangeNeededResult IsPasswordChangeNeeded(int sessionID, Guid sessionToken)
        {
            // The server's reply is read as a PasswordChangeNeededResult.
            return (PasswordChangeNeededResult)Invoke("IsPasswordChangeNeeded", new object[] { sessionID, sessionToken })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "StartTask", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public StartTaskResult StartTask(int sessionID, Guid sessionToken, int systemKey, int dqEventHistoryKey, int taskType, int? entityKey)
        {
            // entityKey is nullable and is passed boxed as it is, so a null reaches the serializer
            // as a null element of the array.
            return (StartTaskResult)Invoke("StartTask", new object[] { sessionID, sessionToken, systemKey, dqEventHistoryKey, taskType, entityKey })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "ReportTaskEvent", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public ProvisioningErrorCode ReportTaskEvent(int sessionID, Guid sessionToken, int taskKey, string description, string statusReport)
        {
            // The task key is the one a StartTask reply gives.
            return (ProvisioningErrorCode)Invoke("ReportTaskEvent", new object[] { sessionID, sessionToken, taskKey, description, statusReport })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "EndTask", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public ProvisioningErrorCode EndTask(int sessionID, Guid sessionToken, int taskKey)
        {
            // Returns an error code instead of a result object, the same as ReportTaskEvent.
            return (ProvisioningErrorCode)Invoke("EndTask", new object[] { sessionID, sessionToken, taskKey })[0];
        }

        [SoapDocumentMethod(NAMESPACE + "GetSegmentsConfiguration", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public SegmentsConfigurationResult GetSegmentsConfiguration()
        {
            // The operation takes no parameters, so an empty array is sent, and the return value
            // is still read from element zero.
            return (SegmentsConfigurationResult)Invoke("GetSegmentsConfiguration", new object[0])[0];
        }
    }
}
