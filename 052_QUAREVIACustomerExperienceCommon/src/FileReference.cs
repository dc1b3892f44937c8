/*
 * A serializable reference to a file by non-empty path, with a size read lazily from disk and a
 * settable BitsTransferInfo slot.
 */
using System;
using System.IO;
using System.ComponentModel.Design;
using System.Diagnostics;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	[Serializable]
	public sealed class FileReference
	{
		#region Data members
		private readonly string _filePath;
		private long? _fileSize = null;
		private BitsTransferInfo _bitsTransferInfo;
		#endregion

		#region Constructors
		public FileReference(string filePath) : base()
		{
			_filePath = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(filePath, "filePath");
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the full path to the file.
		/// </summary>
		public string FilePath
		{
			[DebuggerStepThrough]
			get { return _filePath; }
		}

		/// <summary>
		/// Gets the file size in bytes.
		/// </summary>
		public long FileSize
		{
			get
			{
				// The size is read from disk on first access and then cached. Later changes to the
				// file are not seen, and the cached value is serialized with the object. If the
				// read throws, nothing is cached and the next access tries again.
				if (_fileSize == null)
				{
					FileInfo info = new FileInfo(_filePath);
					_fileSize = info.Length;
				}

				return _fileSize.Value;
			}
		}

		public BitsTransferInfo BitsTransferInfo
		{
			[DebuggerStepThrough]
			get { return _bitsTransferInfo; }
			[DebuggerStepThrough]
			set { _bitsTransferInfo = value; }
		}
		#endregion

		#region Methods
		public override string ToString()
		{
			return string.Format("FlRef[{0}]", this.FilePath);
		}
		#endregion
	}
}
