/*
 * Carries the outcome of one asynchronous pac download: the URI it was for, which must not be
 * null, and the exception that ended it, or null on success.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.PacUpdater
{
	internal sealed class PacDownloadEventArgs : EventArgs
	{
		#region Construction

		public PacDownloadEventArgs(Uri uri, Exception error)
		{
			Uri = uri.EnsureArgumentNotNull("uri");
			Error = error;
		}

		#endregion

		#region Public Properties

		/// <summary>Gets pac file URI.</summary>
		public Uri Uri { get; private set; }

		/// <summary>Gets error info if any.</summary>
		public Exception Error { get; private set; }

		#endregion
	}
}
