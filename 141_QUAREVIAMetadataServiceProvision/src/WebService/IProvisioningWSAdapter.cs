/*
 * Declares completion-event delegate types for several web service operations. Each carries
 * WebServiceProxyEventArgs typed to that operation's result.
 */
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.System.Provisioning.WSContract;

namespace QUAREVIA.Metadata.Service.Provisioning.WebService
{
	public delegate void ChangePasswordCompletedEventHandler(object sender, WebServiceProxyEventArgs<ChangePasswordResult> e);
	public delegate void GetAvailableUpdatesCompletedEventHandler(object sender, WebServiceProxyEventArgs<GetAvailableUpdatesResult> e);
	/// <summary>
	/// Both password-requirement handlers carry PasswordRequirementsResult, one for the
	/// session-based lookup and one for the name-and-password lookup.
	/// </summary>
	public delegate void GetPasswordRequirementsByLoginSessionCompletedEventHandler(object sender, WebServiceProxyEventArgs<PasswordRequirementsResult> e);
	public delegate void GetPasswordRequirementsCompletedEventHandler(object sender, WebServiceProxyEventArgs<PasswordRequirementsResult> e);
	public delegate void IsPasswordChangeNeededCompletedEventHandler(object sender, WebServiceProxyEventArgs<PasswordChangeNeededResult> e);
	/// <summary>
	/// Logout's handler carries the bare ProvisioningErrorCode, matching the return type of Logout.
	/// </summary>
	public delegate void LogoutCompletedEventHandler(object sender, WebServiceProxyEventArgs<ProvisioningErrorCode> e);
	public delegate void RegisterSystemCompletedEventHandler(object sender, WebServiceProxyEventArgs<RegisterSystemResult> e);
	public delegate void ValidateLoginSession1x19CompletedEventHandler(object sender, WebServiceProxyEventArgs<ProvisioningResult> e);
	/// <summary>
	/// Has the same signature as ValidateLoginSession1x19CompletedEventHandler. IProvisioningWS
	/// declares only the 1x19 operation.
	/// </summary>
	public delegate void ValidateLoginSessionCompletedEventHandler(object sender, WebServiceProxyEventArgs<ProvisioningResult> e);
}
