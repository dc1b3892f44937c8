/*
 * Runs one update cycle for a given SoftwareVersionInfo. A fresh MicrosoftAutoUpdater checks the
 * version's update location, downloads, then activates. Results are reported through
 * UpdateComplete, except that the synchronous path throws when no update is found. UpdateToVersion
 * drives download and activation on the calling thread and reads the flags that the nested wrapper
 * sets from download events. UpdateToVersionAsync starts the download on a thread-pool delegate
 * and lets the wrapper's download-complete handler start activation. The wrapper subscribes to the
 * updater's events when it is constructed and relays progress and completion back here.
 * InvokeUpdateComplete unhooks the wrapper and disposes the updater, so each cycle's updater
 * serves that cycle alone.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Service.Provisioning.Exceptions;
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Update;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    internal sealed class AutoUpdater : MarshalByRefObject, IAutoUpdater
    {
        /// <summary>
        /// Replaced by a new instance at the start of each cycle; CancelDownload forwards to
        /// whichever instance is current.
        /// </summary>
        private MicrosoftAutoUpdater _updaterManager;
        /// <summary>
        /// Set by CancelDownload and read after the download finishes, to choose between activating
        /// and reporting a cancellation.
        /// </summary>
        private bool _downloadCancel;
        /// <summary>
        /// Set by the wrapper when a download completes unsuccessfully; the synchronous path reads
        /// it to stop, because that failure has already been reported.
        /// </summary>
        private bool _downloadFailed;

        #region IAutoUpdater Members

        public void UpdateToVersion(SoftwareVersionInfo version)
        {
            if (null == version)
            {
                throw new ArgumentNullException("version");
            }
            
            // Hook-up updater
            // and start Update
            _downloadCancel = false;
            _updaterManager = new MicrosoftAutoUpdater();
            
            // Unlike the asynchronous variant, a missing update is thrown to the caller instead of
            // being reported through UpdateComplete.
            if (!_updaterManager.UpdateAvailable(version.UpdateLocation))
            {
                throw new UpdateException(string.Format("Could not find suitable update for version {0}.",
                    version.SoftwareVersion));
            }

            _downloadFailed = false;
            // Constructing the wrapper subscribes to the updater's events, so it has to happen
            // before Download; passing false keeps the wrapper from starting activation itself.
            UpdaterEventsWrapper wrapper = new UpdaterEventsWrapper(this, _updaterManager, false);

            // The checks below rely on the wrapper's download-complete handler having run by the
            // time Download returns.
            _updaterManager.Download();
            if (_downloadFailed)
            {
                // The wrapper has already disposed the updater and raised UpdateComplete with a
                // DownloadException.
                return;
            }
            if (_downloadCancel)
            {
                // Ends the cycle as the asynchronous path does, reporting the cancellation.
                InvokeUpdateComplete(wrapper, _updaterManager, new CompletionEventArgs { Canceled = true });
                return;
            }
            // Activation's own completion event reaches the wrapper, which ends the cycle through
            // InvokeUpdateComplete.
            _updaterManager.Update();
        }

        public void UpdateToVersionAsync(SoftwareVersionInfo version)
        {
            if (null == version)
            {
                throw new ArgumentNullException("version");
            }

            // Hook-up updater
            // and start Update
            _downloadCancel = false;
            _updaterManager = new MicrosoftAutoUpdater();
            
            if (_updaterManager.UpdateAvailable(version.UpdateLocation))
            {
                // Passing true makes the wrapper's download-complete handler either call Update or
                // report the cancellation.
                UpdaterEventsWrapper wrapper = new UpdaterEventsWrapper(this, _updaterManager, true);

                AsyncUpdateCallback backgroundMethodCaller = asyncUpdate;
                // BeginInvoke runs asyncUpdate on a thread-pool thread and returns at once; no
                // callback or EndInvoke is used, so results arrive only through the events.
                backgroundMethodCaller.BeginInvoke(wrapper, null, null);
            }
            else
            {
                // The wrapper is null here because no event subscriptions were made, but the
                // updater is still disposed.
                InvokeUpdateComplete
                    (null, _updaterManager,
                        new CompletionEventArgs(new UpdateException(string.Format(
                            "Could not find suitable update for version {0}.",
                            version.SoftwareVersion))));
            }
        }

        /// <summary>
        /// Requires an earlier UpdateToVersion or UpdateToVersionAsync call, because
        /// _updaterManager is null until then; the flag is checked once the download completes.
        /// </summary>
        public void CancelDownload()
        {
            _downloadCancel = true;
            _updaterManager.CancelDownload();
        }

        public event EventHandler<ProgressEventArgs> UpdateProgress;

        public event EventHandler<CompletionEventArgs> UpdateComplete;

        #endregion

        #region Private methods

        private delegate void AsyncUpdateCallback(UpdaterEventsWrapper wrapper);

        private static void asyncUpdate(UpdaterEventsWrapper wrapper)
        {
            wrapper.Updater.Download();
        }

        /// <summary>
        /// Ends a cycle by unsubscribing the wrapper when one exists, disposing the updater, then
        /// notifying subscribers. With no UpdateComplete subscriber, an error is thrown instead, on
        /// whatever thread raised the completion.
        /// </summary>
        internal void InvokeUpdateComplete
            (UpdaterEventsWrapper wrapper, MicrosoftAutoUpdater updater, CompletionEventArgs args)
        {
            if (wrapper != null)
                wrapper.UnhookUpEvents();
            updater.Dispose();

            if (UpdateComplete != null)
                UpdateComplete(this, args);
            else if (args.Exception != null)
                throw args.Exception;
        }

        /// <summary>
        /// Re-raises progress with this AutoUpdater as sender in place of the wrapper.
        /// </summary>
        internal void InvokeUpdateProgress(object sender, ProgressEventArgs args)
        {
            if (UpdateProgress != null)
            {
                UpdateProgress(this, args);
            }
        }

        #endregion

        #region Nested type: UpdaterEventsWrapper

        /// <summary>
        /// Ties one MicrosoftAutoUpdater to its owning AutoUpdater for a single cycle and
        /// translates the updater's download and update events into calls on the owner.
        /// </summary>
        internal class UpdaterEventsWrapper : MarshalByRefObject
        {
            public UpdaterEventsWrapper(AutoUpdater autoUpdater, MicrosoftAutoUpdater updater, bool asyncCall)
            {
                _autoUpdater = autoUpdater;
                _updater = updater;
                _asyncCall = asyncCall;
                HookUpEvents();
            }

            public MicrosoftAutoUpdater Updater
            {
                get { return _updater; }
            }

            public bool IsAsync
            {
                get { return _asyncCall; }
            }

            #region Events hookup

            internal void HookUpEvents()
            {
                _updater.DownloadProgress += autoUpdaterImpl_DownloadProgress;
                _updater.DownloadComplete += autoUpdaterImpl_DownloadComplete;
                _updater.UpdateComplete += autoUpdaterImpl_UpdateComplete;
            }

            internal void UnhookUpEvents()
            {
                _updater.DownloadProgress -= autoUpdaterImpl_DownloadProgress;
                _updater.DownloadComplete -= autoUpdaterImpl_DownloadComplete;
                _updater.UpdateComplete -= autoUpdaterImpl_UpdateComplete;
            }

            #endregion

            #region Events section

            private void autoUpdaterImpl_DownloadProgress(object sender, ProgressEventArgs args)
            {
                _autoUpdater.InvokeUpdateProgress(this, args);
            }

            /// <summary>
            /// A failed download ends the cycle in both modes. A successful one is acted on only in
            /// asynchronous mode, because the synchronous caller continues by itself after Download
            /// returns.
            /// </summary>
            private void autoUpdaterImpl_DownloadComplete(object sender, CompletionEventArgs args)
            {
                if (!args.Success)
                {
                    _autoUpdater._downloadFailed = true;
                    args = new CompletionEventArgs
                        (new DownloadException("Download failed.", args.Exception));
                    _autoUpdater.InvokeUpdateComplete(this, _updater, args);
                }
                else
                {
                    if (IsAsync)
                    {
                        if (!_autoUpdater._downloadCancel)
                        {
                            _updater.Update();
                        }
                        else
                        {
                            // The successful download's args are reused and marked as canceled.
                            args.Canceled = true;
                            _autoUpdater.InvokeUpdateComplete(this, _updater, args);
                        }
                    }
                }
            }

            private void autoUpdaterImpl_UpdateComplete(object sender, CompletionEventArgs args)
            {
                // Failures are logged, then passed on unchanged.
                if (!args.Success)
                {
                    Log.Error(args.Exception, "BootstrapperImpl: update has completed with exception");
                }
                _autoUpdater.InvokeUpdateComplete(this, _updater, args);
            }
            #endregion

            private readonly AutoUpdater _autoUpdater;
            readonly MicrosoftAutoUpdater _updater;
            readonly bool _asyncCall;
        }

        #endregion
    }
}
