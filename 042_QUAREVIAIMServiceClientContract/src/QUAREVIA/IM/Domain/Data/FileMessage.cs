using System;
using System.IO;

using QUAREVIA.IM.Domain.Data.Protocol;

namespace QUAREVIA.IM.Domain.Data
{
	/// <summary>
	/// A file sent to or received from a peer. Its text is the place the file can be opened from.
	/// </summary>
	[Serializable]
	public sealed class FileMessage : Message
	{
		private readonly FileInfo _file;

		public FileMessage( string to, string from, FileInfo file, string text )
			: base( to, from, text )
		{
			_file = file;
		}

		public FileInfo File
		{
			get { return _file; }
		}
	}
}
