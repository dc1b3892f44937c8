/*
 * Orders and equates paths by their file-name part only, ignoring case under invariant-culture
 * rules. For example, C:\a\Report.TXT and D:\b\report.txt compare equal.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// FileNameComparer - compare two different files by file name, not by full path.
	/// </summary>
	public sealed class FileNameComparer : IComparer<string>, IEqualityComparer<string>
	{
		#region IComparer<string> Members
		public int Compare(string filePath1, string filePath2)
		{
			string fileName1 = Path.GetFileName(filePath1);
			string fileName2 = Path.GetFileName(filePath2);

			return StringComparer.InvariantCultureIgnoreCase.Compare(fileName1, fileName2);
		}
		#endregion

		#region IEqualityComparer<string> Members
		public bool Equals(string filePath1, string filePath2)
		{
			return this.Compare(filePath1, filePath2) == 0;
		}

		public int GetHashCode(string filePath)
		{
			string fileName = Path.GetFileName(filePath);
			// Hashes the same name string that Compare uses, which keeps hashes consistent with
			// Equals. A null path hashes to 0.
			return fileName != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(fileName) : 0;
		}
		#endregion
	}
}
