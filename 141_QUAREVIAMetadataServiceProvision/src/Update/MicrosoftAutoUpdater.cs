/*
 * Drives a BaseMicrosoftUpdater through check, download and activation, and reduces its
 * per-manifest events to three events: DownloadProgress, DownloadComplete and UpdateComplete.
 * UpdateAvailable must come first. It configures the updater block once, subscribes to the base
 * updater's events and stores the manifests that Download and Update later act on. Errors from
 * either phase arrive as a CompletionEventArgs carrying the exception, not as thrown exceptions,
 * and the stored manifests are cleared when an update completes. Dispose unsubscribes and disposes
 * the Enterprise Library configuration context.
 */
using System;
using System.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Service.Provisioning.Configuration;
using QUAREVIA.Metadata.Service.ProvisioningContract.Update;
using Microsoft.ApplicationBlocks.Updater.Configuration;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    internal class MicrosoftAutoUpdater
    {
        #region Constructors

        /// <summary>
        /// Taking the updater as a parameter lets any BaseMicrosoftUpdater be driven; the
        /// parameterless constructor supplies a MicrosoftUpdaterAdapter.
        /// </summary>
        public MicrosoftAutoUpdater(BaseMicrosoftUpdater updater)
        {
            _updaterManager = updater;
        }

        public MicrosoftAutoUpdater()
            : this(new MicrosoftUpdaterAdapter())
        {
        }

        #endregion

        #region Public methods

        public bool UpdateAvailable(string updateLocation)
        {
            // The flag is set first and guards the subscriptions, so calling this again only
            // re-checks for manifests and does not subscribe twice.
            if (!_updaterManagerInitialized)
            {
                // Set initialized flag.
                _updaterManagerInitialized = true;

                // Set up for the updater.
                BootstrapConfiguration appConfig =
                    (BootstrapConfiguration)ConfigurationManager.GetSection(
                        "bootstrapper.settings");
                UpdaterConfigurationView uConfView = new UpdaterConfigurationView();
                // The application id given to the updater block is the text of SystemType from the
                // bootstrapper.settings section.
                uConfView.GetApplicationUpdaterSettings().ApplicationId = appConfig.SystemType.ToString();

                // Now that it's set up we can call it.
                hookupEvents();
            }

            _manifests = _updaterManager.CheckForUpdates(new Uri(updateLocation));
            // The manifests are kept for Download and Update; an empty result means there is no
            // update.
            return (_manifests.Length > 0);
        }

        public void Download()
        {
            // With nothing to download, completion is reported at once with a default
            // CompletionEventArgs that carries no exception.
            if (null == _manifests || _manifests.Length == 0)
            {
                invokeDownloadComplete(this, new CompletionEventArgs());
                return;
            }

            // Every stored manifest is marked for applying, so all the updates found are
            // downloaded together.
            foreach (var manifest in _manifests)
                manifest.Apply = true;

            _updaterManager.Download(_manifests);
        }

        public void Update()
        {
            // This branch is also reached after a previous update has completed, because
            // invokeUpdateComplete clears the manifests.
            if ((null == _manifests) || (_manifests.Length == 0))
            {
                invokeUpdateComplete(this, new CompletionEventArgs());
                return;
            }

            _updaterManager.Activate(_manifests);
        }

        public void CancelDownload()
        {
            _updaterManager.Cancel();
        }

        #endregion

        #region Updater events

        private void updaterManager_DownloadStarted(object sender, DownloadStartedEventArgsAdapter e)
        {
            // Resets the logging baseline so that each download logs its progress starting from
            // zero.
            _downloadPercentage = 0;
            Log.Info("Download started...");
        }

        private void updaterManager_DownloadProgress(object sender, DownloadProgressEventArgsAdapter e)
        {
            ProgressEventArgs args = new ProgressEventArgs((int)e.BytesTotal, (int)e.BytesTransferred);
            // prevent too frequent logging
            decimal downloadCurrentPercentage = Math.Round(args.Percentage, 2);
            // Logs only when the rounded percentage has risen at least PERCETAGE_STEP points since
            // the last logged value. With the baseline at 0, 9.99 is not logged, while 10.00 is
            // logged and becomes the new baseline, so the next log needs 20.00. Subscribers still
            // get every progress event.
            if (downloadCurrentPercentage - _downloadPercentage >= PERCETAGE_STEP)
            {
                _downloadPercentage = downloadCurrentPercentage;
                Log.Info("Downloaded {0} files of {1}.\n" +
                                   "{2}% complete...", e.FilesTransferred, e.FilesTotal, downloadCurrentPercentage);
            }
            if (DownloadProgress != null)
            {
                DownloadProgress(this, args);
            }
        }

        private void updaterManager_DownloadCompleted(object sender, ManifestEventArgsAdapter e)
        {
            Log.Info("Download complete.");
            invokeDownloadComplete(this, new CompletionEventArgs());
        }

        /// <summary>
        /// A download error is reported through DownloadComplete, with its exception, not through
        /// an event of its own.
        /// </summary>
        private void updaterManager_DownloadError(object sender, ManifestErrorEventArgsAdapter e)
        {
            invokeDownloadComplete(this, new CompletionEventArgs(e.Exception));
        }

        private static void updaterManager_ActivationStarted(object sender, ManifestEventArgsAdapter e)
        {
            Log.Info("Activation started...");
        }

        private void updaterManager_ActivationCompleted(object sender, ActivationCompleteEventArgsAdapter e)
        {
            Log.Info("Activation complete.");
            // Success and the restart flag come straight from the base updater's activation
            // result.
            invokeUpdateComplete(this, new CompletionEventArgs(e.Success, e.IsRestartRequired));
        }

        private void updaterManager_ActivationError(object sender, ManifestErrorEventArgsAdapter e)
        {
            invokeUpdateComplete(this, new CompletionEventArgs(e.Exception));
        }

        #endregion

        #region HookupUp related methods/Members

        /// <summary>
        /// Subscribes once, from UpdateAvailable; unhookupEvents mirrors it and runs during
        /// Dispose.
        /// </summary>
        private void hookupEvents()
        {
            if (_updaterManager != null)
            {
                _updaterManager.DownloadStarted += updaterManager_DownloadStarted;
                _updaterManager.DownloadProgress += updaterManager_DownloadProgress;
                _updaterManager.DownloadCompleted += updaterManager_DownloadCompleted;
                _updaterManager.DownloadError += updaterManager_DownloadError;
                _updaterManager.ActivationStarted += updaterManager_ActivationStarted;
                _updaterManager.ActivationCompleted += updaterManager_ActivationCompleted;
                _updaterManager.ActivationError += updaterManager_ActivationError;
            }
        }

        private void unhookupEvents()
        {
            if (_updaterManager != null)
            {
                _updaterManager.DownloadStarted -= updaterManager_DownloadStarted;
                _updaterManager.DownloadProgress -= updaterManager_DownloadProgress;
                _updaterManager.DownloadCompleted -= updaterManager_DownloadCompleted;
                _updaterManager.DownloadError -= updaterManager_DownloadError;
                _updaterManager.ActivationStarted -= updaterManager_ActivationStarted;
                _updaterManager.ActivationCompleted -= updaterManager_ActivationCompleted;
                _updaterManager.ActivationError -= updaterManager_ActivationError;
            }
        }

        /// <summary>
        /// The manifests are cleared first, so a handler that calls Update or Download sees none
        /// and gets an immediate completion instead of activating again.
        /// </summary>
        private void invokeUpdateComplete(object sender, CompletionEventArgs args)
        {
            // Cleanup before subscribers notified
            _manifests = null;
            if (UpdateComplete != null)
            {
                UpdateComplete(sender, args);
            }
        }

        private void invokeDownloadComplete(object sender, CompletionEventArgs args)
        {
            if (DownloadComplete != null)
            {
                DownloadComplete(sender, args);
            }
        }

        #endregion

        #region Public Events

        public event EventHandler<ProgressEventArgs> DownloadProgress;

        public event EventHandler<CompletionEventArgs> DownloadComplete;

        public event EventHandler<CompletionEventArgs> UpdateComplete;

        #endregion

        #region Disposing

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Its cleanup runs only once. The disposing branch disposes the current Enterprise Library
        /// configuration context, then drops the subscriptions to the base updater.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Dispose configuration context
                    Microsoft.Practices.EnterpriseLibrary.Configuration.ConfigurationManager
                        .GetCurrentContext()
                        .Dispose();
                    // Unhook events
                    unhookupEvents();
                }
                _disposed = true;
            }
        }

        #endregion

        private BaseMicrosoftUpdater _updaterManager;
        private bool _updaterManagerInitialized;

        private IMicrosoftUpdaterManifest[] _manifests;
        private bool _disposed;

        private decimal _downloadPercentage;

        private const int PERCETAGE_STEP = 10;
    }
}
