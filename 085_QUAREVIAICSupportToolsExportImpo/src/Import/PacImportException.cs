/*
 * Serializable exception for failed package imports, built from the error message the data source
 * returns.
 */
using System;
using System.Runtime.Serialization;

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
	[Serializable]
	internal class PacImportException : Exception
	{
		public PacImportException()
		{
		}

		public PacImportException(string message)
			: base(message)
		{
		}

		public PacImportException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Deserialization constructor needed for the Serializable exception to be rebuilt.
		/// </summary>
		protected PacImportException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
