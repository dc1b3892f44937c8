using System;
using System.IO;

namespace QUAREVIA.ICSupportTools.FileManager
{
	/// <summary>
	/// Copies between streams.
	/// </summary>
	internal static class StreamUtil
	{
		/// <summary>
		/// Copies <paramref name="length"/> bytes (or up to the end of the source, whichever comes
		/// first) from one stream to another through a buffer of the given size.
		/// </summary>
		public static void Copy(Stream source, Stream destination, int bufferSize, long length)
		{
			var buffer = new byte[bufferSize];
			long left = length;
			while (left > 0)
			{
				int read = source.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
				if (read == 0)
				{
					break;
				}

				destination.Write(buffer, 0, read);
				left -= read;
			}
		}
	}
}
