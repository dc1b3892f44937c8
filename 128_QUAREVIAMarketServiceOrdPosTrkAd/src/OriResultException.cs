/*
 * Exception type derived from QUAREVIAException, with message, message-plus-inner and
 * serialization constructors, each passing its arguments straight to the base.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	using System;
	using System.Runtime.Serialization;
	using QUAREVIA.Framework.Domain.DataContract.Exceptions;

	[Serializable]
	internal sealed class OriResultException
		: QUAREVIAException
	{
		public OriResultException(string message) : base(message) { }

		public OriResultException(string message, Exception innerException) : base(message, innerException) { }

		public OriResultException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
