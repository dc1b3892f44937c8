using System;
using QUAREVIA.Metadata.Service.ProvisioningContract.Update;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    /// <summary>
    /// Base main manager for microsoft updater
    /// </summary>
    public abstract class BaseMicrosoftUpdater : IDisposable
    {
        /// <summary>
        /// Check for available updates
        /// </summary>
        /// <param name="uri">Link to remote manifest</param>
        public abstract IMicrosoftUpdaterManifest[] CheckForUpdates(Uri uri);

        /// <summary>
        /// Download selected manifest
        /// </summary>
        public abstract void Download(IMicrosoftUpdaterManifest[] manifests);

        /// <summary>
        /// Cancel all pending updates
        /// </summary>
        public abstract void Cancel();

        /// <summary>
        /// Begin activation process
        /// </summary>
        public abstract void Activate(IMicrosoftUpdaterManifest[] manifests);

        #region Events

        /// <summary>
        /// Download progress event
        /// </summary>
        public event DownloadProgressEventHandlerAdapter DownloadProgress;

        /// <summary>
        /// Download started event
        /// </summary>
        public event DownloadStartedEventHandlerAdapter DownloadStarted;

        /// <summary>
        /// Download complete event
        /// </summary>
        public event DownloadCompletedEventHandlerAdapter DownloadCompleted;

        /// <summary>
        /// Download error event
        /// </summary>
        public event DownloadErrorEventHandlerAdapter DownloadError;

        /// <summary>
        /// Activation started event
        /// </summary>
        public event ActivationStartedEventHandlerAdapter ActivationStarted;

        /// <summary>
        /// Activation completed event
        /// </summary>
        public event ActivationCompletedEventHandlerAdapter ActivationCompleted;

        /// <summary>
        /// Activation error event
        /// </summary>
        public event ActivationErrorEventHandlerAdapter ActivationError;
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose resources
        /// </summary>
        public void Dispose()
        {
            // Derived classes release their resources in Dispose(bool). Suppressing finalization
            // afterwards stops any finalizer a subclass adds from running again on an instance
            // that is already disposed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Overrides call this base method last, so the flag is set only after their own
            // cleanup has run. MicrosoftUpdaterAdapter checks it to make a second Dispose return
            // at once.
            disposed = true;
        }
        #endregion

        /// <summary>
        /// Set when Dispose(bool) runs and never reset.
        /// </summary>
        protected bool disposed;

        #region Invoke Methods

        /// <summary>
        /// Invokes a download progress event
        /// </summary>
        protected void InvokeDownloadProgress(long bytesTotal, long bytesTransferred, int filesTotal,
            int filesTransferred, IMicrosoftUpdaterManifest manifest)
        {
            // Each Invoke method raises its event only when a handler is attached. Handlers run
            // synchronously on the raising thread, so an exception thrown by a handler propagates
            // back into the code that raised the event.
            if (DownloadProgress != null)
            {
                DownloadProgress(this,
                    new DownloadProgressEventArgsAdapter(bytesTotal, bytesTransferred, filesTotal,
                        filesTransferred, manifest));
            }
        }

        /// <summary>
        /// Invokes a Download Error event
        /// </summary>
        protected void InvokeDownloadError(Exception exception, IMicrosoftUpdaterManifest manifest)
        {
            if (DownloadError != null)
            {
                DownloadError(this, new ManifestErrorEventArgsAdapter(manifest, exception));
            }
        }

        /// <summary>
        /// Invokes an Activation Error event
        /// </summary>
        protected void InvokeActivationError(Exception exception, IMicrosoftUpdaterManifest manifest)
        {
            if (ActivationError != null)
            {
                ActivationError(this, new ManifestErrorEventArgsAdapter(manifest, exception));
            }
        }

        /// <summary>
        /// Invokes a Download Started event
        /// </summary>
        protected void InvokeDownloadStarted(IMicrosoftUpdaterManifest manifest)
        {
            if (DownloadStarted != null)
            {
                DownloadStarted(this, new DownloadStartedEventArgsAdapter(manifest));
            }
        }

        /// <summary>
        /// Invokes a Download Complete event
        /// </summary>
        protected void InvokeDownloadComplete(IMicrosoftUpdaterManifest manifest)
        {
            if (DownloadCompleted != null)
            {
                DownloadCompleted(this, new ManifestEventArgsAdapter(manifest));
            }
        }

        /// <summary>
        /// Invokes an Activation Completed event
        /// </summary>
        protected void InvokeActivationCompleted(IMicrosoftUpdaterManifest manifest, bool success, bool restartRequired)
        {
            // restartRequired is passed on unchanged. MicrosoftUpdaterAdapter sets it to true only
            // when activation initialization is aborted.
            if (ActivationCompleted != null)
            {
                ActivationCompleted(this, new ActivationCompleteEventArgsAdapter(manifest, success, restartRequired));
            }
        }

        /// <summary>
        /// Invokes an Activation Started event
        /// </summary>
        protected void InvokeActivationStarted(IMicrosoftUpdaterManifest manifest)
        {
            if (ActivationStarted != null)
            {
                ActivationStarted(this, new ManifestEventArgsAdapter(manifest));
            }
        }

        #endregion
    }
}
