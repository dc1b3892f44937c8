/*
 * Reports a change in a user's status together with the source that produced it, P2P or LiveChat.
 */
using System;
using System.Diagnostics;

using QUAREVIA.IM.Domain.Data;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	/// <summary>
	/// Tells handlers which of the two sources produced the status change.
	/// </summary>
	public enum UserStatusChangeSource
	{
		P2P,
		LiveChat
	}

	public class UserStatusChangedEventArgs : EventArgs
	{
		private string _userId;
		private UserStatus _userStatus;
		private readonly UserStatusChangeSource _changeSource;

		public string UserId
		{
			get { return _userId; }
		}

		public UserStatus UserStatus
		{
			get { return _userStatus; }
		}

		public UserStatusChangeSource ChangeSource
		{
			[DebuggerStepThrough]
			get
			{
				return _changeSource;
			}
		}

		public UserStatusChangedEventArgs( string userId, UserStatus userStatus, UserStatusChangeSource changeSource )
		{
			// Only the user ID is validated. Unlike ContactStatusChangedEventArgs, any UserStatus
			// value is accepted here, including values other than Available and NotAvailable.
			if( string.IsNullOrEmpty( userId ) )
				throw new ArgumentException( "userId can't be null nor empty" );

			_userId = userId;
			_userStatus = userStatus;
			_changeSource = changeSource;
		}
	}
}
