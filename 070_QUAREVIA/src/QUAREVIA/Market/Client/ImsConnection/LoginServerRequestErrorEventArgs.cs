using System;

namespace QUAREVIA.Market.Client.ImsConnection
{
	/// <summary>Provides info for 'LoginServerRequestErrorOccurred' event.</summary>
	public sealed class LoginServerRequestErrorEventArgs : EventArgs
	{
		/// <summary>Error ID from server.</summary>
		public readonly int ErrorId;
		/// <summary>Error description from server.</summary>
		public readonly string ErrorString;

		/// <summary>Creates new instance.</summary>
		/// <param name="errorId">Error ID from server.</param>
		/// <param name="errorString">Error description from server.</param>
		public LoginServerRequestErrorEventArgs(int errorId, string errorString)
		{
			ErrorId = errorId;
			// A null description is stored as an empty string, so handlers never see null here;
			// the error ID is passed through unchecked.
			ErrorString = errorString ?? string.Empty;
		}
	}
}
