/*
 * Exception type with the four usual Exception constructors, each forwarding to the base class.
 * One of them is the serialization constructor, used when an instance is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace QUAREVIA.IM.Service.Login
{
	public class SoapLoginFailedException : Exception
	{
		// for serialization compatibility
		public SoapLoginFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public SoapLoginFailedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public SoapLoginFailedException(string message) : base(message)
		{
		}

		public SoapLoginFailedException()
		{
		}
	}
}
