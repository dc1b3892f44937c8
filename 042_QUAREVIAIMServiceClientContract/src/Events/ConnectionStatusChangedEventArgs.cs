using System;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	/// <summary>
	/// Specifies whether disconnect occurs because of login, logout, networkproblems
	/// <br />or other reason.
	/// </summary>
	public enum StatusChangeReason
	{
		Login,
		Logout,
		NetworkProblems,
		/// <summary>
		/// server was deactivated - some other client with the same login connected
		/// and deactivated other clients
		/// </summary>
		SameUserLoggedIn,
		/// <summary>
		/// No reason to report: a login that failed, whose exception reaches the caller instead.
		/// </summary>
		None
	}

	/// <summary>
	/// Both values are fixed by the constructor and never change afterwards.
	/// </summary>
	[Serializable]
	public class ConnectionStatusChangedEventArgs : EventArgs
	{
		/// <summary>
		/// No combination is rejected, so any IsConnected value can go with any reason.
		/// </summary>
		public ConnectionStatusChangedEventArgs( bool isConnected,
			StatusChangeReason statusChangeReason )
		{
			_isConnected = isConnected;
			_statusChangeReason = statusChangeReason;
		}

		private bool _isConnected;
		public bool IsConnected
		{
			get
			{
				return _isConnected;
			}
		}

		private StatusChangeReason _statusChangeReason;
		public StatusChangeReason StatusChangeReason
		{
			get
			{
				return _statusChangeReason;
			}
		}
	}
}
