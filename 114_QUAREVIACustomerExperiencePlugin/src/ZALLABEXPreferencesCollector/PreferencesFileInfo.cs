using System;

namespace QUAREVIA.CustomerExperience.Plugins.ZALLABEXPreferencesCollector
{
	/// <summary>
	/// How one file of the private directory was handled, with its size and MD5 hash; a line of
	/// FileList.txt and an entry of FileList.xml.
	/// </summary>
	[Serializable]
	public class PreferencesFileInfo
	{
		/// <summary>
		/// The header line of FileList.txt, naming the columns <see cref="ToString"/> writes.
		/// </summary>
		public static string HeaderString
		{
			get { return "Path\tSize\tResult\tMD5"; }
		}

		/// <summary>
		/// For XML deserialization.
		/// </summary>
		public PreferencesFileInfo()
		{
		}

		public PreferencesFileInfo(string path, long? size, FileHandlingResult fileHandlingResult, string hashCode)
		{
			Path = path;
			Size = size;
			FileHandlingResult = fileHandlingResult;
			HashCode = hashCode;
		}

		/// <summary>Gets or sets the path relative to the private directory.</summary>
		public string Path { get; set; }

		/// <summary>Gets or sets the file size in bytes; null when not known.</summary>
		public long? Size { get; set; }

		/// <summary>Gets or sets how the file was handled.</summary>
		public FileHandlingResult FileHandlingResult { get; set; }

		/// <summary>Gets or sets the MD5 hash of the file contents; null when it could not be read.</summary>
		public string HashCode { get; set; }

		public override string ToString()
		{
			return string.Format("{0}\t{1}\t{2}\t{3}", Path, Size, FileHandlingResult, HashCode);
		}
	}
}
