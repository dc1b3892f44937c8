using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace QUAREVIA.ICSupportTools.FileManager
{
	/// <summary>
	/// Hands a stream already in memory to a zip archive as the data of an entry.
	/// </summary>
	internal class StreamDataSource : IStaticDataSource
	{
		private readonly Stream _stream;

		/// <summary>
		/// Initializes a new instance of the <see cref="StreamDataSource"/> class.
		/// </summary>
		/// <param name="stream">The entry's data.</param>
		public StreamDataSource(Stream stream)
		{
			_stream = stream;
		}

		/// <summary>
		/// Gets the entry's data.
		/// </summary>
		public Stream GetSource()
		{
			return _stream;
		}
	}
}
