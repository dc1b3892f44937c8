/*
 * Declares the provisioning web service operations: software update queries, password rules and
 * changes, login, logout, session refresh and validation, system registration, task tracking and
 * segment configuration. Some operations take a user name and password, others an integer session
 * key paired with a Guid token. GetSegmentsConfiguration takes no arguments.
 */
using System;

using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.System.Provisioning.WSContract;

namespace QUAREVIA.Metadata.Service.Provisioning
{
	public interface IProvisioningWS
	{
		GetAvailableUpdatesResult GetAvailableUpdates(string userName, string password, int systemID, string currentSoftwareVersion);

		PasswordRequirementsResult GetPasswordRequirements(string username, string password);

		PasswordRequirementsResult GetPasswordRequirementsByLoginSession(int loginSessionKey, Guid loginSessionToken);

		/// <summary>
		/// Login_3x40 and Login_4x82 take identical parameters and both return ProvisioningResult,
		/// so callers select between them by name alone.
		/// </summary>
		ProvisioningResult Login_3x40(string identity, string password, int systemID, string machineName, string softwareVersion, int loginSessionKeyToReplace);

		ProvisioningResult Login_4x82(string identity, string password, int systemID, string machineName, string softwareVersion, int loginSessionKeyToReplace);

		ProvisioningErrorCode Logout(
			int sessionID,
			Guid sessionToken);

		RegisterSystemResult RegisterSystem1x33(string identity, string password, int systemTypeCode, string machineName);

		ProvisioningResult RefreshProvisioning_1x33(int loginSessionKey, Guid loginSessionToken);

		/// <summary>
		/// Like the two login variants, both refresh variants share one signature and result type.
		/// </summary>
		ProvisioningResult RefreshProvisioning_4x82(int loginSessionKey, Guid loginSessionToken);

		/// <summary>
		/// Besides the client session pair, this also takes rtsSystemKey.
		/// </summary>
		ProvisioningResult ValidateLoginSession1x19(int clientLoginSessionKey, Guid clientLoginSessionToken, int rtsSystemKey);

		ChangePasswordResult ChangePassword(string username, string oldPassword, string newPassword);

		PasswordChangeNeededResult IsPasswordChangeNeeded(int sessionID, Guid sessionToken);

		/// <summary>
		/// entityKey is nullable, so a task can be started without an entity key.
		/// </summary>
		StartTaskResult StartTask(int sessionID, Guid sessionToken, int systemKey, int dqEventHistoryKey, int taskType, int? entityKey);

		/// <summary>
		/// ReportTaskEvent and EndTask take a taskKey along with the session pair and return only
		/// an error code.
		/// </summary>
		ProvisioningErrorCode ReportTaskEvent(int sessionID, Guid sessionToken, int taskKey, string description, string statusReport);

		ProvisioningErrorCode EndTask(int sessionID, Guid sessionToken, int taskKey);

		SegmentsConfigurationResult GetSegmentsConfiguration();
	}
}
