/*
 * Exception derived from QUAREVIAException. It has the standard constructors, including the
 * protected one that deserialization of a [Serializable] exception needs.
 */
using System;
using System.Runtime.Serialization;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;

namespace QUAREVIA.ICSupportTools.Common
{
	[Serializable]
	public class ZallabexNotStartedException : QUAREVIAException
	{
		public ZallabexNotStartedException()
		{
		}

		public ZallabexNotStartedException(string message) : base(message)
		{
		}

		public ZallabexNotStartedException(string message, Exception inner) : base(message, inner)
		{
		}
		protected ZallabexNotStartedException(
			SerializationInfo info,
			StreamingContext context) : base(info, context)
		{
		}
	}
}
