#region Using Directives

using System;

using QUAREVIA.Framework.Domain.DataContract.Exceptions;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Is an exception that can occur during <c>StudyEngine</c> functioning.
	/// </summary>
	public sealed class StudyEngineException : QUAREVIAException
	{
		/// <summary>
		/// Initialize an instance of <c>StudyEngineException</c> class.
		/// </summary>
		/// <param name="message">Message specifiing error.</param>
		public StudyEngineException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initialize an instance of <c>StudyEngineException</c> class.
		/// </summary>
		/// <param name="message">Message specifiing error.</param>
		/// <param name="innerException">Inner exception that caused this exception.</param>
		public StudyEngineException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
