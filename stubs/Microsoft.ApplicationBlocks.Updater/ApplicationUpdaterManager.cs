// Stand-in for the Updater Application Block's ApplicationUpdaterManager
// (Microsoft.ApplicationBlocks.Updater): checks a manifest location for updates to the application
// named in the updater settings, downloads the files of the updates chosen and runs their activation
// processors, reporting each stage through its events. Tasks are kept for the life of the process.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using Microsoft.ApplicationBlocks.Updater.Configuration;

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// Finds, downloads and applies updates of the configured application.
    /// </summary>
    public class ApplicationUpdaterManager
    {
        private static readonly List<UpdaterTask> _tasks = new List<UpdaterTask>();

        private ApplicationUpdaterManager()
        {
        }

        /// <summary>Raised when the download of a manifest's files starts.</summary>
        public event EventHandler<DownloadStartedEventArgs> DownloadStarted;

        /// <summary>Raised after each downloaded file.</summary>
        public event EventHandler<DownloadProgressEventArgs> DownloadProgress;

        /// <summary>Raised when all files of a manifest are downloaded.</summary>
        public event EventHandler<ManifestEventArgs> DownloadCompleted;

        /// <summary>Raised when a download fails, is cancelled or runs out of time.</summary>
        public event EventHandler<ManifestErrorEventArgs> DownloadError;

        /// <summary>Raised when the activation of a manifest starts.</summary>
        public event EventHandler<ManifestEventArgs> ActivationStarted;

        /// <summary>Raised when every activation step of a manifest has run.</summary>
        public event EventHandler<ActivationCompleteEventArgs> ActivationCompleted;

        /// <summary>Raised when an activation step fails.</summary>
        public event EventHandler<ManifestErrorEventArgs> ActivationError;

        /// <summary>
        /// Raised when an activation is stopped during initialization to be finished after a
        /// restart. The activation steps here have no way to ask for that, so it is not raised.
        /// </summary>
        public event EventHandler<ManifestEventArgs> ActivationInitializationAborted;

        /// <summary>
        /// The updater of the application named in the updater settings.
        /// </summary>
        public static ApplicationUpdaterManager GetUpdater()
        {
            return new ApplicationUpdaterManager();
        }

        /// <summary>
        /// The update tasks of this process.
        /// </summary>
        public static UpdaterTask[] GetTasks()
        {
            lock (_tasks)
            {
                return _tasks.ToArray();
            }
        }

        /// <summary>
        /// Reads the manifest at <paramref name="manifestLocation"/> (a file or web address) and
        /// returns it if it is an update of this application that has not been applied yet;
        /// otherwise returns no manifest.
        /// </summary>
        /// <exception cref="WebException">The manifest cannot be read.</exception>
        /// <exception cref="XmlException">The manifest is not XML.</exception>
        /// <exception cref="FormatException">The manifest lacks a required part.</exception>
        public Manifest[] CheckForUpdates(Uri manifestLocation)
        {
            var document = new XmlDocument();
            using (WebResponse response = WebRequest.Create(manifestLocation).GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                document.Load(stream);
            }
            var manifest = new Manifest(document.DocumentElement, manifestLocation);

            string applicationId = new UpdaterConfigurationView().GetApplicationUpdaterSettings().ApplicationId;
            bool forThisApplication = string.IsNullOrEmpty(applicationId) ||
                string.Equals(applicationId, manifest.Application.ApplicationId, StringComparison.OrdinalIgnoreCase);
            if (!forThisApplication || findTask(manifest.ManifestId, UpdaterTaskState.Activated) != null)
            {
                return new Manifest[0];
            }
            return new[] { manifest };
        }

        /// <summary>
        /// Downloads the files of each manifest whose Apply is set, one manifest after the other,
        /// giving up once <paramref name="timeout"/> has passed.
        /// </summary>
        public void Download(Manifest[] manifests, TimeSpan timeout)
        {
            DateTime deadline = timeout >= DateTime.MaxValue - DateTime.UtcNow ? DateTime.MaxValue : DateTime.UtcNow + timeout;
            string basePath = new UpdaterConfigurationView().GetApplicationUpdaterSettings().BasePath;
            foreach (Manifest manifest in manifests)
            {
                if (!manifest.Apply)
                {
                    continue;
                }
                var task = new UpdaterTask(manifest, Path.Combine(basePath, manifest.ManifestId.ToString("N")));
                lock (_tasks)
                {
                    _tasks.RemoveAll(earlier => earlier.Manifest.ManifestId == manifest.ManifestId);
                    _tasks.Add(task);
                }
                DownloadStarted?.Invoke(this, new DownloadStartedEventArgs(manifest));
                Exception failure = null;
                try
                {
                    downloadFiles(task, deadline);
                    task.State = UpdaterTaskState.Downloaded;
                }
                catch (Exception exception)
                {
                    failure = exception;
                    // A cancelled task stays on record as cancelled; a failed one is dropped.
                    if (task.State != UpdaterTaskState.Cancelled)
                    {
                        lock (_tasks)
                        {
                            _tasks.Remove(task);
                        }
                    }
                }
                if (failure != null)
                {
                    DownloadError?.Invoke(this, new ManifestErrorEventArgs(manifest, failure));
                }
                else
                {
                    DownloadCompleted?.Invoke(this, new ManifestEventArgs(manifest));
                }
            }
        }

        /// <summary>
        /// Runs the activation steps of each downloaded manifest: Init on all, then
        /// PrepareExecution on all, then Execute on all. After a failure OnError is called on each
        /// step created and ActivationError is raised.
        /// </summary>
        public void Activate(Manifest[] manifests)
        {
            foreach (Manifest manifest in manifests)
            {
                UpdaterTask task = findTask(manifest.ManifestId, UpdaterTaskState.Downloaded);
                if (task == null)
                {
                    ActivationError?.Invoke(this, new ManifestErrorEventArgs(manifest,
                        new InvalidOperationException("The update " + manifest.ManifestId + " has not been downloaded.")));
                    continue;
                }
                ActivationStarted?.Invoke(this, new ManifestEventArgs(manifest));
                var processors = new List<IActivationProcessor>();
                Exception failure = null;
                try
                {
                    foreach (ActivationProcessorProviderData data in manifest.ActivationProcessors)
                    {
                        var processor = (IActivationProcessor)Activator.CreateInstance(Type.GetType(data.TypeName, true));
                        processors.Add(processor);
                        processor.Init(data, task);
                    }
                    processors.ForEach(processor => processor.PrepareExecution());
                    processors.ForEach(processor => processor.Execute());
                    task.State = UpdaterTaskState.Activated;
                }
                catch (Exception exception)
                {
                    failure = exception;
                    processors.ForEach(processor => processor.OnError());
                }
                if (failure != null)
                {
                    ActivationError?.Invoke(this, new ManifestErrorEventArgs(manifest, failure));
                }
                else
                {
                    ActivationCompleted?.Invoke(this, new ActivationCompleteEventArgs(manifest, true));
                }
            }
        }

        /// <summary>
        /// Cancels the downloads in progress; each stops before its next file.
        /// </summary>
        public void CancelPendingUpdates()
        {
            lock (_tasks)
            {
                foreach (UpdaterTask task in _tasks)
                {
                    if (task.State == UpdaterTaskState.Downloading)
                    {
                        task.State = UpdaterTaskState.Cancelled;
                    }
                }
            }
        }

        private void downloadFiles(UpdaterTask task, DateTime deadline)
        {
            Manifest manifest = task.Manifest;
            Directory.CreateDirectory(task.DownloadFilesBase);
            long bytesTotal = 0;
            foreach (Uri file in manifest.Files)
            {
                using (WebResponse response = WebRequest.Create(file).GetResponse())
                {
                    bytesTotal += Math.Max(0, response.ContentLength);
                }
            }
            long bytesTransferred = 0;
            int filesTransferred = 0;
            foreach (Uri file in manifest.Files)
            {
                if (task.State == UpdaterTaskState.Cancelled)
                {
                    throw new OperationCanceledException("The download of update " + manifest.ManifestId + " was cancelled.");
                }
                if (DateTime.UtcNow > deadline)
                {
                    throw new TimeoutException("The download of update " + manifest.ManifestId + " ran out of time.");
                }
                string relativePath = Uri.UnescapeDataString(manifest.FilesBase.MakeRelativeUri(file).ToString());
                string target = Path.Combine(task.DownloadFilesBase, relativePath.Replace('/', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                using (WebResponse response = WebRequest.Create(file).GetResponse())
                using (Stream source = response.GetResponseStream())
                using (FileStream destination = File.Create(target))
                {
                    source.CopyTo(destination);
                    bytesTransferred += destination.Length;
                }
                filesTransferred++;
                DownloadProgress?.Invoke(this, new DownloadProgressEventArgs(manifest, Math.Max(bytesTotal, bytesTransferred),
                    bytesTransferred, manifest.Files.Count, filesTransferred));
            }
        }

        private static UpdaterTask findTask(Guid manifestId, UpdaterTaskState state)
        {
            lock (_tasks)
            {
                return _tasks.Find(task => task.Manifest.ManifestId == manifestId && task.State == state);
            }
        }
    }
}
