/*
 * Reports a new availability status for a user ID. The constructor checks the ID and accepts only
 * the Available and NotAvailable statuses, so handlers never see any other status value.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

using QUAREVIA.IM.Domain.Data;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	public sealed class ContactStatusChangedEventArgs : EventArgs
	{
		private readonly string _userId;
		private readonly UserStatus _newStatus;


		public ContactStatusChangedEventArgs( string userId, UserStatus newStatus )
		{
			if( string.IsNullOrEmpty( userId ) )
				throw new ArgumentException( "The user's name cannot be empty or null." );

			// This runs after the ID check, so an empty ID is reported first even when the status
			// is also invalid.
			checkContactStatusValue( newStatus );

			_userId = userId;
			_newStatus = newStatus;
		}

		public string UserId
		{
			[DebuggerStepThrough]
			get
			{
				return _userId;
			}
		}

		public UserStatus NewStatus
		{
			[DebuggerStepThrough]
			get
			{
				return _newStatus;
			}
		}

		/// <summary>
		/// Any other UserStatus value throws InvalidEnumArgumentException, which names "status" and
		/// carries the value's integer form.
		/// </summary>
		private void checkContactStatusValue( UserStatus status )
		{
			if( status != UserStatus.Available && status != UserStatus.NotAvailable )
				throw new InvalidEnumArgumentException(
					"status", (int) status, typeof( UserStatus ) );
		}
	}
}
