/*
 * Declares the delegate types for update events: activation started, completed and failed, plus
 * download started, progress, completed and failed. Each receives a sender and an Adapter
 * event-args type.
 */
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.System.Provisioning.WSContract;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
	public delegate void ActivationCompletedEventHandlerAdapter(object sender, ActivationCompleteEventArgsAdapter eventArgs);
	/// <summary>
	/// Both error handlers take ManifestErrorEventArgsAdapter. ActivationStarted and
	/// DownloadCompleted both take ManifestEventArgsAdapter.
	/// </summary>
	public delegate void ActivationErrorEventHandlerAdapter(object sender, ManifestErrorEventArgsAdapter eventArgs);
	public delegate void ActivationStartedEventHandlerAdapter(object sender, ManifestEventArgsAdapter eventArgs);
	public delegate void DownloadCompletedEventHandlerAdapter(object sender, ManifestEventArgsAdapter eventArgs);
	public delegate void DownloadErrorEventHandlerAdapter(object sender, ManifestErrorEventArgsAdapter eventArgs);
	public delegate void DownloadProgressEventHandlerAdapter(object sender, DownloadProgressEventArgsAdapter eventArgs);
	public delegate void DownloadStartedEventHandlerAdapter(object sender, DownloadStartedEventArgsAdapter eventArgs);
}
