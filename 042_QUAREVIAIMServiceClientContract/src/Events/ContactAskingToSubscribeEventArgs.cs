/*
 * Carries the user ID of a contact that is asking to subscribe.
 */
using System;
using System.Diagnostics;


namespace QUAREVIA.IM.Service.ClientContract.Events
{
	public sealed class ContactAskingToSubscribeEventArgs : EventArgs
	{
		private readonly string _userId;


		public ContactAskingToSubscribeEventArgs( string userId )
		{
			// Null and empty IDs both throw ArgumentException rather than ArgumentNullException,
			// so UserId always has text.
			if( string.IsNullOrEmpty( userId ) )
				throw new ArgumentException( "The contact's name cannot be null or empty." );

			_userId = userId;
		}

		public string UserId
		{
			[DebuggerStepThrough]
			get
			{
				return _userId;
			}
		}
	}

}
