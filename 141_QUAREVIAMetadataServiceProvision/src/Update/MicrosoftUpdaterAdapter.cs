/*
 * Adapts the updater application block's ApplicationUpdaterManager to BaseMicrosoftUpdater. The
 * block's manager is obtained lazily on first use. Its manifests and event arguments are wrapped
 * in MicrosoftUpdaterManifestAdapter objects before being raised through the base class's Invoke
 * methods, and calls going the other way unwrap the adapters back into block manifests. An aborted
 * activation initialization is reported as a successful activation that needs a restart.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using Microsoft.ApplicationBlocks.Updater;
using QUAREVIA.Metadata.Service.ProvisioningContract.Update;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    internal class MicrosoftUpdaterAdapter : BaseMicrosoftUpdater
    {
        private ApplicationUpdaterManager _updaterManager;

        /// <summary>
        /// Created on first access from any public method, so the state reset and subscriptions
        /// below happen once per adapter, until Dispose clears the field.
        /// </summary>
        private ApplicationUpdaterManager updaterManager
        {
            get
            {
                if (null == _updaterManager)
                {
                    _updaterManager = ApplicationUpdaterManager.GetUpdater();

                    // Any stored task still in the Downloading state is switched to Cancelled and
                    // logged before the manager is used.
                    foreach (var task in ApplicationUpdaterManager.GetTasks())
                    {
                        if (task.State == UpdaterTaskState.Downloading)
                        {
                            task.State = UpdaterTaskState.Cancelled;
                            Log.Verbose("State of the Task {0} is changed to Cancelled", task.TaskId);
                        }
                    }

                    _updaterManager.DownloadProgress += updaterManager_DownloadProgress;
                    _updaterManager.DownloadStarted += updaterManager_DownloadStarted;
                    _updaterManager.DownloadCompleted += updaterManager_DownloadCompleted;
                    _updaterManager.DownloadError += updaterManager_DownloadError;
                    _updaterManager.ActivationStarted += updaterManager_ActivationStarted;
                    _updaterManager.ActivationError += updaterManager_ActivationError;
                    _updaterManager.ActivationCompleted += updaterManager_ActivationCompleted;
                    _updaterManager.ActivationInitializationAborted += updaterManager_ActivationInitializationAborted;
                }

                return _updaterManager;
            }
        }

        public override IMicrosoftUpdaterManifest[] CheckForUpdates(Uri uri)
        {
            Manifest[] manifests = updaterManager.CheckForUpdates(uri);
            // Each block manifest gets its own adapter; an empty result yields an empty array,
            // which MicrosoftAutoUpdater reads as no update.
            MicrosoftUpdaterManifestAdapter[] result = new MicrosoftUpdaterManifestAdapter[manifests.Length];

            for (int i = 0; i < manifests.Length; i++)
            {
                result[i] = new MicrosoftUpdaterManifestAdapter(manifests[i]);
            }

            return result;
        }

        /// <summary>
        /// The cast requires the array's runtime type to be MicrosoftUpdaterManifestAdapter[],
        /// which holds for arrays returned by CheckForUpdates; any other array throws
        /// InvalidCastException. TimeSpan.MaxValue is passed as the download timeout.
        /// </summary>
        public override void Download(IMicrosoftUpdaterManifest[] manifest)
        {
            updaterManager.Download(getManifests((MicrosoftUpdaterManifestAdapter[])manifest), TimeSpan.MaxValue);
        }

        public override void Activate(IMicrosoftUpdaterManifest[] manifest)
        {
            updaterManager.Activate(getManifests((MicrosoftUpdaterManifestAdapter[])manifest));
        }

        public override void Cancel()
        {
            updaterManager.CancelPendingUpdates();
        }

        /// <summary>
        /// Guarded by the base class's disposed flag, so a second call does nothing. It
        /// unsubscribes only if the manager was ever created, then clears the field and lets the
        /// base class set the flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                if (_updaterManager != null)
                {
                    _updaterManager.DownloadProgress -= updaterManager_DownloadProgress;
                    _updaterManager.DownloadStarted -= updaterManager_DownloadStarted;
                    _updaterManager.DownloadCompleted -= updaterManager_DownloadCompleted;
                    _updaterManager.DownloadError -= updaterManager_DownloadError;
                    _updaterManager.ActivationStarted -= updaterManager_ActivationStarted;
                    _updaterManager.ActivationError -= updaterManager_ActivationError;
                    _updaterManager.ActivationCompleted -= updaterManager_ActivationCompleted;
                    _updaterManager.ActivationInitializationAborted -= updaterManager_ActivationInitializationAborted;
                }

                _updaterManager = null;
            }
            base.Dispose(disposing);
        }

        #region static private methods

        /// <summary>
        /// Unwraps the adapters into block manifests, in the same order, for calls back into the
        /// block.
        /// </summary>
        private static Manifest[] getManifests(MicrosoftUpdaterManifestAdapter[] manifest)
        {
            Manifest[] manifests = new Manifest[manifest.Length];
            for (int i = 0; i < manifests.Length; i++)
            {
                manifests[i] = manifest[i].Manifest;
            }

            return manifests;
        }

        #endregion

        #region Events

        /// <summary>
        /// Every handler wraps the block's manifest in a new adapter, and adapters are not cached,
        /// so two events for one manifest carry different adapter objects that share the same
        /// Manifest.
        /// </summary>
        private void updaterManager_DownloadProgress(object sender, DownloadProgressEventArgs e)
        {
            InvokeDownloadProgress(e.BytesTotal, e.BytesTransferred, e.FilesTotal, e.FilesTransferred,
                new MicrosoftUpdaterManifestAdapter(e.Manifest));
        }

        private void updaterManager_DownloadStarted(object sender, DownloadStartedEventArgs e)
        {
            InvokeDownloadStarted(new MicrosoftUpdaterManifestAdapter(e.Manifest));
        }

        private void updaterManager_DownloadCompleted(object sender, ManifestEventArgs e)
        {
            InvokeDownloadComplete(new MicrosoftUpdaterManifestAdapter(e.Manifest));
        }

        private void updaterManager_DownloadError(object sender, ManifestErrorEventArgs e)
        {
            InvokeDownloadError(e.Exception, new MicrosoftUpdaterManifestAdapter(e.Manifest));
        }

        private void updaterManager_ActivationStarted(object sender, ManifestEventArgs e)
        {
            InvokeActivationStarted(new MicrosoftUpdaterManifestAdapter(e.Manifest));
        }

        private void updaterManager_ActivationError(object sender, ManifestErrorEventArgs e)
        {
            InvokeActivationError(e.Exception, new MicrosoftUpdaterManifestAdapter(e.Manifest));
        }

        private void updaterManager_ActivationCompleted(object sender, ActivationCompleteEventArgs e)
        {
            // A normal activation completion never asks for a restart.
            InvokeActivationCompleted(new MicrosoftUpdaterManifestAdapter(e.Manifest), e.Success, false);
        }

        private void updaterManager_ActivationInitializationAborted(object sender, ManifestEventArgs e)
        {
            // An aborted activation initialization is raised as ActivationCompleted with success
            // true and restart required true, so MicrosoftAutoUpdater reports it through
            // UpdateComplete like any completed activation.
            InvokeActivationCompleted(new MicrosoftUpdaterManifestAdapter(e.Manifest), true, true);
        }

        #endregion
    }
}
