/*
 * Reports a contact's new display name with its user ID. Both are checked in the constructor and
 * only getters are exposed, so they cannot change later.
 */
using System;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	public class ContactDisplayNameChangedEventArgs : EventArgs
	{
		private string _userId;
		private string _displayName;

		public string UserId
		{
			get { return _userId; }
		}

		public string DisplayName
		{
			get { return _displayName; }
		}

		public ContactDisplayNameChangedEventArgs( string userId, string displayName )
		{
			// The checks run in order, so a bad user ID is reported before the display name is
			// examined.
			if( string.IsNullOrEmpty( userId ) )
				throw new ArgumentException( "userId can't be null nor empty" );

			if( string.IsNullOrEmpty( displayName ) )
				throw new ArgumentException( "displayName can't be null nor empty" );

				_userId = userId;
			_displayName = displayName;
		}
	}
}
