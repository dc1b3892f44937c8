/*
 * Fetches pac files from local-file or HTTP(S) URIs and reports their change stamps.
 * GetPacLastModifiedDateTime returns a string stamp that callers compare with a stored one, and
 * DownloadPac copies the file into place with retries. DownloadPacAsync runs DownloadPac on a
 * thread-pool thread and reports the outcome by raising PacDownloadCompleted, so handlers must be
 * attached before it is called.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.PacUpdater
{
	internal sealed class PacDownloader
	{
		#region Private Fields
		private const int DefaultAttemptCount = 5;
		private static readonly string[] HttpSchemeNames = { "http", "https" };

		#endregion

		#region Construction

		public PacDownloader()
		{
			AttemptCount = DefaultAttemptCount;
		}

		#endregion

		#region Public Properties

		/// <summary>Gets or sets the number of download attempts.</summary>
		public int AttemptCount { get; set; }

		#endregion

		#region Public Events
		public event EventHandler<PacDownloadEventArgs> PacDownloadCompleted;
		#endregion

		#region Public Methods

		/// <summary>Gets the last modification date and time of the pac file.</summary>
		/// <param name="uri">The URI of the pac file, either 'file' or 'http' or 'https'.</param>
		public string GetPacLastModifiedDateTime(Uri uri)
		{
			switch (getPacUriKind(uri))
			{
				case PacUriKind.File:
					return getUncPacLastModifiedDateTime(uri);

				case PacUriKind.Http:
					return getHttpPacLastModifiedDateTime(uri);

				default:
					throw new UnsupportedUriException("Wrong pac URI specified: {0}.".FormatInvariant(uri));
			}
		}

		/// <summary>Downloads pac file from the specified URI and saves it locally to the specified path.</summary>
		/// <param name="uri">The URI of the pac file, either 'file' or 'http' or 'https'.</param>
		/// <param name="pacSavePath">The path of local save location.</param>
		public void DownloadPac(Uri uri, string pacSavePath)
		{
			// Checked before the loop so that an unsupported scheme fails at once rather than
			// being tried AttemptCount times.
			if (getPacUriKind(uri) == PacUriKind.Unknown)
			{
				throw new UnsupportedUriException("Wrong pac URI specified: {0}.".FormatInvariant(uri));
			}

			Log.Info("Downloading pac from: {0}.".FormatInvariant(uri));
			int attemptIndex = 1;
			Exception lastError = null;
			// attemptIndex outlives the loop. A success breaks with it at most AttemptCount, while
			// exhausting every attempt leaves it at AttemptCount + 1 (6 with the default of 5),
			// which the check below turns into PacDownloadFailedException wrapping the last error.
			// With AttemptCount zero or less the loop never runs and the inner error is null.
			for (; attemptIndex <= AttemptCount; attemptIndex++)
			{
				if (attemptIndex > 1)
				{
					Log.Info("Starting download attempt #{0}.".FormatInvariant(attemptIndex));
				}

				try
				{
					// Each attempt downloads to a fresh temporary file, so a failed or partial
					// transfer never touches the saved pac.
					string tempFilePath = tryDownloadPac(uri);
					DirectoryUtil.EnsureDirectoryExists(Path.GetDirectoryName(pacSavePath));
					// File.Move does not overwrite, so the old copy is deleted first; File.Delete
					// does nothing when the file is absent.
					File.Delete(pacSavePath);
					File.Move(tempFilePath, pacSavePath);
					Log.Info("Pac download complete.");
					break;
				}
				catch (Exception ex)
				{
					lastError = ex;
					Log.Error(ex, "Failed to download pac from: {0}.".FormatInvariant(uri));
				}
			}

			if (attemptIndex > AttemptCount)
			{
				throw new PacDownloadFailedException("All download attempts failed.", lastError);
			}
		}

		public void DownloadPacAsync(Uri uri, string pacSavePath)
		{
			// Async download is done utilizing thread from thread pool because WebClient implementation does not
			// conform to Microsoft Async Model. WebClient.DownloadFile(uri) does not catch all the exceptions.
			// See the remarks section: http://msdn.microsoft.com/en-us/library/system.net.webclient.downloadfileasync.aspx
			try
			{
				var asyncHandler = new DownloadPacDelegate(DownloadPac);
				asyncHandler.BeginInvoke(uri, pacSavePath, downloadPacAsyncCallback, uri);
			}
			catch (Exception ex)
			{
				// If BeginInvoke itself throws, the failure is still reported through the event,
				// raised here on the caller's thread.
				onPacDownloadCompleted(uri, ex);
			}
		}

		#endregion

		#region Private Methods

		private void downloadPacAsyncCallback(IAsyncResult asyncResult)
		{
			var uri = (Uri)asyncResult.AsyncState;
			try
			{
				// EndInvoke is called on the delegate recovered from the AsyncResult and rethrows
				// whatever DownloadPac threw, so exhausted retries reach the error branch.
				var asyncHandler = (DownloadPacDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)asyncResult).AsyncDelegate;
				asyncHandler.EndInvoke(asyncResult);
				onPacDownloadCompleted(uri);
			}
			catch (Exception ex)
			{
				onPacDownloadCompleted(uri, ex);
			}
		}

		private void onPacDownloadCompleted(Uri uri, Exception error = null)
		{
			EventsHelper.InvokeEventHandler(PacDownloadCompleted, this, new PacDownloadEventArgs(uri, error));
		}

		private static string getUncPacLastModifiedDateTime(Uri uri)
		{
			var fileInfo = new FileInfo(uri.LocalPath);
			// Local write time to milliseconds; the caller only compares it for equality with the
			// previously stored stamp.
			return fileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}

		private static string getHttpPacLastModifiedDateTime(Uri uri)
		{
			using (var webClient = new WebClient())
			{
				// Opening the response is enough to read its headers, and the stream is disposed
				// unread. The Last-Modified value is returned verbatim after the VerifyNotNull
				// check.
				using (webClient.OpenRead(uri))
				{
					string lastModifiedValue = webClient.ResponseHeaders["Last-Modified"];
					lastModifiedValue.VerifyNotNull("Last-Modified date/time not found in response header for URI: {0}.",
					                                uri);
					return lastModifiedValue;
				}
			}
		}

		private static string tryDownloadPac(Uri uri)
		{
			// The GUID name keeps retried downloads from colliding. Registering the file before
			// downloading lets PacUpdaterContext.Deinitialize remove it even if DownloadFile
			// throws midway.
			string tempFilePath = Path.Combine(PacUpdaterContext.TempPath, Guid.NewGuid().ToString());
			PacUpdaterContext.RegisterTemporaryFile(tempFilePath);
			using (var webClient = new WebClient())
			{
				webClient.DownloadFile(uri, tempFilePath);
			}
			return tempFilePath;
		}

		private static PacUriKind getPacUriKind(Uri uri)
		{
			// Uri.Scheme is lowercase, so exact comparison with the lowercase names is enough.
			if (Uri.UriSchemeFile == uri.Scheme)
			{
				return PacUriKind.File;
			}
			if (Array.IndexOf(HttpSchemeNames, uri.Scheme) >= 0)
			{
				return PacUriKind.Http;
			}
			return PacUriKind.Unknown;
		}

		#endregion

		#region Nested Types

		private delegate void DownloadPacDelegate(Uri uri, string pacSavePath);

		private enum PacUriKind
		{
			Unknown = 0,
			File = 1,
			Http = 2,
		}

		#endregion
	}

    [Serializable]
    public sealed class UnsupportedUriException : Exception
    {
        public UnsupportedUriException() { }
        public UnsupportedUriException(string message) : base(message) { }
        public UnsupportedUriException(string message, Exception innerException) : base(message, innerException) { }
        public UnsupportedUriException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
