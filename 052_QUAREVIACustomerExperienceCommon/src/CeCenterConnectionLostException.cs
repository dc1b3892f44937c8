using System;
using System.Runtime.Serialization;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Thrown when CE Agent experiences prolonged network issues.
	/// </summary>
	[Serializable]
	public class CeCenterConnectionLostException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CeCenterConnectionLostException"/> class.
		/// </summary>
		public CeCenterConnectionLostException() { }
		/// <summary>
		/// Initializes a new instance of the <see cref="CeCenterConnectionLostException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public CeCenterConnectionLostException(string message) : base(message) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="CeCenterConnectionLostException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="inner">The exception that caused the current exception.</param>
		public CeCenterConnectionLostException(string message, Exception inner) : base(message, inner) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="CeCenterConnectionLostException"/> class with serialized data.
		/// </summary>
		/// <param name="info">Contains the information that is required to serialize the new exception.</param>
		/// <param name="context">Contains context information about the source or destination.</param>
		protected CeCenterConnectionLostException(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context) { }
	}
}
