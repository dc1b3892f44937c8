/*
 * A sealed, serializable exception that offers the three usual constructors, each passing its
 * arguments straight to Exception.
 */
using System;

namespace QUAREVIA.IM.Service.ClientContract.Exceptions
{
	[Serializable]
	public sealed class UserNotExistsException : Exception
	{
		public UserNotExistsException()
			:
				base()
		{
		}

		public UserNotExistsException( string message )
			:
				base( message )
		{
		}

		public UserNotExistsException( string message, Exception innerException )
			:
				base( message, innerException )
		{
		}
	}
}
