/*
 * Checks the center for a newer agent package, downloads it at a limited rate and hands it to
 * subscribers of UpdateDownloaded. TryUpdateOnce gets a center action handler and the customer's
 * account through the injected delegates, then fetches the update manifest. It skips the download
 * when the manifest hash equals CurrentAgentHash, unless forced. The package is copied into memory
 * in throttled chunks and its MD5 hash is checked against the manifest; CurrentAgentHash advances
 * only when a handler marks the event handled. Periodic checks use a one-shot timer re-armed after
 * each run, and stopping sets a flag that cancels a download in progress.
 */
using System;
using System.IO;
using System.Threading;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Logic;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.AgentLauncher
{
    internal class AgentUpdater
    {
        public AgentUpdater(MethodUtil.Func<ICenterActionHandler> getCenterActionHandler,
                            MethodUtil.Func<ICenterActionHandler, CustomerData> getCustomerData,
                            string currentAgentHash,
                            DataTransferRate maximumDownloadSpeed)
        {
            _getCenterActionHandler = getCenterActionHandler.EnsureArgumentNotNull("getCenterActionHandler");
            _getCustomerData = getCustomerData.EnsureArgumentNotNull("getCustomerData");
            CurrentAgentHash = currentAgentHash;
            _maximumDownloadSpeed = maximumDownloadSpeed;
        }

        internal string CurrentAgentHash { get; private set; }

        public event EventHandler<AgentUpdateDownloadedEventArgs> UpdateDownloaded;

        /// <summary>
        /// Returns true only when a handler set Handled; every failure, including cancellation, is
        /// logged and yields false. forceUpdate downloads even when the hashes already match.
        /// </summary>
        public bool TryUpdateOnce(bool forceUpdate = false)
        {
            try
            {
                Log.Info("Starting Agent update check.");

                ICenterActionHandler centerActionHandler = _getCenterActionHandler();
                int accountId = _getCustomerData(centerActionHandler).AccountID;
                var update = centerActionHandler.GetAgentUpdateManifest(accountId);
                if (update == null)
                {
                    Log.Warn("No agent update available");
                    return false;
                }

                if (!forceUpdate && update.Hash == CurrentAgentHash)
                {
                    Log.Info("Current Agent version is up-to-date.");
                    return false;
                }

                Log.Info("New Agent version available. Starting download.");
                // The package stream is disposed when this block ends, so handlers must consume it
                // during the event call.
                using (var package = downloadPackage(update))
                {
                    Log.Info("New version downloaded.");

                    var eventArgs = new AgentUpdateDownloadedEventArgs(update.Hash, package);
                    UpdateDownloaded.InvokeEventHandler(this, eventArgs);

                    if (eventArgs.Handled)
                    {
                        CurrentAgentHash = update.Hash;
                        Log.Info("Agent successfully updated.");
                        return true;
                    }
                }
            }
            catch (OperationCanceledException cancelled)
            {
                Log.Warn("Agent update cancelled.", cancelled);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Agent update failed.");
            }

            return false;
        }

        public void StartPeriodicUpdates(TimeSpan interval, bool forceFirstUpdate)
        {
            // Any previous timer is torn down first, then the stop flag is cleared so the new
            // run's downloads are not cancelled at once.
            StopPeriodicUpdates();
            _isUpdateStopRequested = false;
            _forceNextPeriodicUpdate = forceFirstUpdate;
            _periodicUpdatesInterval = (int) interval.TotalMilliseconds;

            // A due time of 0 with an infinite period runs the first check immediately on a
            // thread-pool thread and never repeats on its own. periodicUpdatesTimerElapsed re-arms
            // the timer after each check finishes, so checks from one timer never overlap. For a
            // one-hour interval the re-arm delay is 3,600,000 ms.
            _periodicUpdatesTimer = new Timer(periodicUpdatesTimerElapsed, null, 0, TimeoutInfinite);
        }

        public void StopPeriodicUpdates()
        {
            if (_periodicUpdatesTimer != null)
            {
                // Resetting the interval and disposing the timer keep it from firing again; the
                // stop flag set last makes a download in progress throw OperationCanceledException
                // at its next chunk.
                _periodicUpdatesInterval = -1;

                _periodicUpdatesTimer.Change(TimeoutInfinite, TimeoutInfinite);
                _periodicUpdatesTimer.Dispose();
                _periodicUpdatesTimer = null;

                _isUpdateStopRequested = true;
            }
        }

        private void periodicUpdatesTimerElapsed(object state)
        {
            // Skips the check if StopPeriodicUpdates has already cleared the timer.
            if (_periodicUpdatesTimer == null)
            {
                return;
            }

            TryUpdateOnce(_forceNextPeriodicUpdate);
            // Only the first periodic check may be forced.
            _forceNextPeriodicUpdate = false;

            // Re-armed only if no stop happened during the check.
            if (_periodicUpdatesTimer != null)
            {
                _periodicUpdatesTimer.Change(_periodicUpdatesInterval, TimeoutInfinite);
            }
        }

        /// <summary>
        /// Copies the manifest's package stream into a byte array, reading at most
        /// TotalBytesPerSecond bytes per chunk. After each chunk it waits, polling every 100 ms,
        /// until the one-second TickCounter reports elapsed, which holds the rate near that many
        /// bytes per second. For a 10 MB package at 1 MB per second, that is ten chunks over about
        /// ten seconds. The source stream must support Position and Length.
        /// </summary>
        private Stream downloadPackage(AgentUpdateManifest agentUpdateManifest)
        {
            Stream source = agentUpdateManifest.Package;
            source.Position = 0;
            byte[] content = new byte[source.Length];
            int offset = 0;
            long bytesToRead = source.Length;
            var tickCounter = new TickCounter(TimeSpan.FromSeconds(1));
            tickCounter.Reset();
            long lastProgress = 0;
            while (bytesToRead > 0)
            {
                if (_isUpdateStopRequested)
                {
                    throw new OperationCanceledException("Agent update stop requested.");
                }

                int bytesRead = source.Read(content, offset, (int) Math.Min(_maximumDownloadSpeed.TotalBytesPerSecond, bytesToRead));
                if (bytesRead == 0)
                {
                    // A premature end of stream leaves offset short of the length, which the
                    // Verify below rejects.
                    break;
                }

                offset += bytesRead;
                bytesToRead -= bytesRead;

                // Percentage of bytes read so far: with 3 of 10 MB read it is 30. It is logged
                // only after rising by ProgressThreshold points or on reaching 100.
                long progress = 100L * offset / (offset + bytesToRead);
                if (progress - lastProgress >= ProgressThreshold || progress == 100)
                {
                    lastProgress = progress;
                    Log.Info("Agent Update download progress: {0}%", progress);
                }

                while (!tickCounter.IsElapsedSinceLastCheck())
                {
                    Thread.Sleep(100);
                }
            }

            QUAREVIAUtils.Verify(offset == source.Length, "Unexpected number of bytes read from package stream: {0} instead of {1}.", offset, source.Length);

            // The hash is computed over a temporary stream, and a fresh MemoryStream positioned at
            // zero is returned for the handlers.
            using (var stream = new MemoryStream(content))
            {
                QUAREVIAUtils.Verify(Util.ComputeMd5Hash(stream) == agentUpdateManifest.Hash, "Hash of downloaded agent package is incorrect.");
            }

            return new MemoryStream(content);
        }

        /// <summary>
        /// Matches Timeout.Infinite for System.Threading.Timer, disabling the due time or the
        /// period.
        /// </summary>
        private const int TimeoutInfinite = -1;
        private const long ProgressThreshold = 10;

        private readonly MethodUtil.Func<ICenterActionHandler> _getCenterActionHandler;
        private readonly MethodUtil.Func<ICenterActionHandler, CustomerData> _getCustomerData;
        private Timer _periodicUpdatesTimer;
        private int _periodicUpdatesInterval = -1;
        private bool _isUpdateStopRequested;
        private readonly DataTransferRate _maximumDownloadSpeed;
        private bool _forceNextPeriodicUpdate;
    }
}
