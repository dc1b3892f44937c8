/*
 * Carries to event handlers the contact that was added to the roster. The constructor rejects
 * null, so Contact is never null for a handler.
 */
using System;
using System.Diagnostics;

using QUAREVIA.IM.Domain.Data;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	public sealed class ContactAddedEventArgs : EventArgs
	{
		private readonly Contact _contact;

		public ContactAddedEventArgs( Contact contact )
		{
			if( contact == null )
				throw new ArgumentNullException( "contact" );

			_contact = contact;
		}
	
		public Contact Contact
		{
			[DebuggerStepThrough]
			get
			{
				return _contact;
			}
		}
	}
}
