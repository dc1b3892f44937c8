/*
 * Runs the periodic pac update check for as long as the parent process lives. Start wakes every 10
 * seconds. Once the first-check delay, or later each check interval, has passed inside a polling
 * window, it calls updatePacs. That method compares each location's Last-Modified stamp with the
 * persisted state and queues changed pacs, waiting on _downloadedPacInfo, which the download
 * completion handler fills. State is loaded in the constructor and saved only in Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Shell;
using QUAREVIA.Framework.Core.Utility.Xml;
using QUAREVIA.Framework.UI.Controls.MessageBox;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.PacUpdater.Properties;

namespace QUAREVIA.ICSupportTools.PacUpdater
{
	internal sealed class PacUpdater : IDisposable
	{
		#region Private Fields

		/// <summary>
		/// WParam value marking a terminate request; once received, isParentProcessRunning reports
		/// false.
		/// </summary>
		private const int ZallabexProcessTerminateRequestReceived = 4369;
		private static readonly TimeSpan PacDownloadTimeout = TimeSpan.FromMinutes(10);

		private readonly ZallabexInterTaskMessenger _interTaskMessenger;
		private readonly PacUpdaterConfiguration _configuration;

		private readonly string _stateFilePath = Path.Combine(PacUpdaterContext.PrivatePath, "PacUpdaterState.xml");
		private readonly PacDownloader _pacDownloader = new PacDownloader();

		private PacUpdaterState _state = new PacUpdaterState();
		private bool _isRunning;
		private bool _isZallabexTerminated;
		/// <summary>
		/// Describes the single download in flight. It is replaced for each location, so the
		/// completion handler can ignore events for any other URI.
		/// </summary>
		private DownloadedPacInfo _downloadedPacInfo;

		#endregion

		#region Construction

		public PacUpdater(ZallabexInterTaskMessenger interTaskMessenger, PacUpdaterConfiguration configuration)
		{
			_configuration = configuration.EnsureArgumentNotNull("configuration");
			_interTaskMessenger = interTaskMessenger.EnsureArgumentNotNull("interTaskMessenger");
			_interTaskMessenger.QuareviaIntertaskMessageRecieved += (sender, args) =>
			{
				if ((int)args.WParam == ZallabexProcessTerminateRequestReceived)
				{
					_isZallabexTerminated = true;
				}
			};
			_pacDownloader.PacDownloadCompleted += pacDownloaderPacDownloadCompleted;
			restoreState();
		}

		#endregion

		#region Public Methods
		public void Start()
		{
			if (_isRunning)
			{
				return;
			}

			_isRunning = true;
			bool firstCheck = true;
			var intervalStopwatch = new Stopwatch();
			try
			{
				Log.Info("Starting Pac Updater.");
				intervalStopwatch.Start();
				while (isParentProcessRunning())
				{
					// Outside the polling windows the stopwatch is not reset, so the check runs on
					// the first 10-second tick after a window opens.
					if ((firstCheck && intervalStopwatch.Elapsed > _configuration.FirstCheckDelay) ||
					    (!firstCheck && intervalStopwatch.Elapsed > _configuration.CheckInterval))
					{
						if (_configuration.PollingIntervals.IsEmpty || _configuration.PollingIntervals.Contains(DateTime.Now))
						{
							// The other process is notified only when at least one pac was
							// downloaded in this pass.
							bool pacUpdated = updatePacs();
							if (pacUpdated)
							{
								_interTaskMessenger.Send(ZallabexInterTaskMessage.PacWasUpdated);
							}
							firstCheck = false;
							intervalStopwatch.Reset();
							intervalStopwatch.Start();
						}
					}
					Thread.Sleep(TimeSpan.FromSeconds(10)); // Wait for a little while before the next iteration loop.
				}
				Log.Info("Parent process is not running.");
			}
			finally
			{
				_isRunning = false;
				Log.Info("Stopping Pac Updater.");
			}
		}

		/// <summary>
		/// This is the only place checked stamps are written to the state file. If the process ends
		/// without disposal, the same downloads repeat on the next run.
		/// </summary>
		public void Dispose()
		{
			saveState();
			_interTaskMessenger.Dispose();
		}

		#endregion

		#region Private Methods

		private void restoreState()
		{
			if (File.Exists(_stateFilePath))
			{
				// When deserialization yields null the empty default state stays, so every
				// location is treated as changed.
				var state = XmlUtility.DeserializeObjectFromFile<PacUpdaterState>(_stateFilePath, false);
				if (state != null)
				{
					_state = state;
				}
			}
		}

		private void saveState()
		{
			var settings = new System.Xml.XmlWriterSettings { Indent = true };
			XmlUtility.SerializeObjectToFile(_state, _stateFilePath, settings);
		}

		private bool updatePacs()
		{
			bool isUpdated = false;
			foreach (string pacUriString in _configuration.Locations)
			{
				// Checked per location so a terminate request or a lost parent stops the pass
				// between files.
				if (!isParentProcessRunning())
				{
					return false;
				}
				try
				{
					// Process one pac file.
					var uri = new Uri(pacUriString);
					_downloadedPacInfo = new DownloadedPacInfo(uri);
					Log.Info("Checking pac update at: {0}.", uri);
					PacFileInfo pacFileInfo = _state.GetPacFileInfo(uri);
					string lastModified = _pacDownloader.GetPacLastModifiedDateTime(uri);
					// Stamps are compared as plain strings, and a location with no stored entry is
					// always downloaded.
					if (pacFileInfo != null && pacFileInfo.LastModified == lastModified)
					{
						Log.Info("Pac last modified date has not changed.");
						continue;
					}

					Log.Info("Pac update detected.");
					// Pac file has been updated - initiate download.
					string pacSavePath = Path.Combine(PacUpdaterContext.PacQueuePath, Path.GetFileName(uri.OriginalString));
					// The queued file keeps the URI's last path segment, so two locations ending
					// in the same file name write the same queue path.
					_pacDownloader.DownloadPacAsync(uri, pacSavePath);

					// Wait for completion.
					while (!_downloadedPacInfo.IsComplete)
					{
						if (!isParentProcessRunning())
						{
							return false;
						}
						// Polls every 100 ms until the handler marks completion; after the time
						// limit this location fails through the catch below.
						if (_downloadedPacInfo.IsTimedOut)
						{
							throw new PacDownloadFailedException("Pac download failed.");
						}
						Thread.Sleep(100);
					}

					if (_downloadedPacInfo.Error != null)
					{
						// Rethrowing the download's own exception sends it to the per-location
						// catch, which logs it and shows a toast without ending the pass.
						throw _downloadedPacInfo.Error;
					}

					if (pacFileInfo == null)
					{
						pacFileInfo = new PacFileInfo { Path = pacUriString };
					}
					pacFileInfo.LastModified = lastModified;
					_state.AddPacFileInfo(pacFileInfo);
					isUpdated = true;
				}
				catch (Exception ex)
				{
					string message = string.Format(Resources.PacUpdateFailedMessageFormat, pacUriString);
					Log.Error(ex, message);
					showToastMessage(message);
				}
			}

			return isUpdated;
		}

		private bool isParentProcessRunning()
		{
			// The updater stops on a terminate request or when the parent process can no longer be
			// found.
			return !_isZallabexTerminated && ProcessUtil.GetParentProcess(Process.GetCurrentProcess()) != null;
		}

		/// <summary>Shows toast messages asynchronously.</summary>
		private void showToastMessage(string message)
		{
			// The toast is run through the messenger's Invoke rather than from this polling
			// thread; it closes after one minute.
			_interTaskMessenger.Invoke(new System.Windows.Forms.MethodInvoker(
			                           	() =>
			                           	{
			                           		MessageBox.ShowToast(message, "Pac Updater", null, MessageBoxIcon.Error,
			                           		                     TimeSpan.FromMinutes(1));
			                           	}));
		}

		#endregion

		#region Event Handlers
		private void pacDownloaderPacDownloadCompleted(object sender, PacDownloadEventArgs e)
		{
			// Raised from the download's callback thread; matching by URI drops late events from
			// an earlier location's download.
			if (_downloadedPacInfo != null && _downloadedPacInfo.Uri == e.Uri)
			{
				_downloadedPacInfo.Error = e.Error;
				_downloadedPacInfo.IsComplete = true;
			}
		}
		#endregion

		#region Nested Types
		internal sealed class DownloadedPacInfo
		{
			private readonly Stopwatch _stopwatch = new Stopwatch();

			public DownloadedPacInfo(Uri uri)
			{
				Uri = uri.EnsureArgumentNotNull("uri");
				// Timing starts before the Last-Modified request, so the ten-minute limit covers
				// that request as well as the download.
				_stopwatch.Start();
			}

			/// <summary>Gets the pac URI.</summary>
			public Uri Uri { get; private set; }

			/// <summary>Gets a flag indicating whether the download of the pac file has been completed.</summary>
			public bool IsComplete { get; set; }

			/// <summary>Gets the download error info.</summary>
			public Exception Error { get; set; }

			public bool IsTimedOut
			{
				get { return _stopwatch.Elapsed > PacDownloadTimeout; }
			}
		}
		#endregion
	}
}
