using System;

using QUAREVIA.CustomerExperience.Common.Metadata;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// BITS transfer info.
	/// </summary>
	[Serializable]
	public class BitsTransferInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BitsTransferInfo"/> class.
		/// </summary>
		public BitsTransferInfo(BinaryDataUploadMode uploadMode)
			: this(Guid.NewGuid(), uploadMode)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BitsTransferInfo"/> class.
		/// </summary>
		public BitsTransferInfo(Guid id, BinaryDataUploadMode uploadMode)
		{
			// Each instance keeps one transfer ID. The short constructor draws a new Guid, so
			// instances built that way get different IDs.
			_transferID = id;
			UploadMode = uploadMode;
		}

		/// <summary>
		/// Gets the transfer ID.
		/// </summary>
		public Guid TransferID
		{
			get { return _transferID; }
		}

		/// <summary>
		/// Generates a file name.
		/// </summary>
		/// <returns></returns>
		public static string GenerateFileName()
		{
			// This overload uses a fresh Guid unrelated to any transfer, so its result differs
			// from FileName.
			return String.Format("{0}.bin", Guid.NewGuid());
		}

		/// <summary>
		/// Gets the file name associated with BITS transfer job.
		/// </summary>
		public string FileName
		{
			// Derived from TransferID on each read, so it stays the same for the instance: the ID
			// followed by ".bin".
			get { return GenerateFileName(TransferID); }
		}

		/// <summary>
		/// Generates a file name.
		/// </summary>
		/// <param name="transferId"></param>
		/// <returns></returns>
		public static string GenerateFileName(Guid transferId)
		{
			return String.Format("{0}.bin", transferId);
		}

		/// <summary>
		/// Gets the upload mode used for the data transfer.
		/// </summary>
		public BinaryDataUploadMode UploadMode { get; private set; }

		/// <summary>
		/// Gets or sets the file hash.
		/// </summary>
		public string Hash { get; set; }

		/// <summary>
		/// Gets or sets the size of the transferred binary file.
		/// </summary>
		/// <remarks>
		/// Will contain transferred file size after the succesfull file transfer.
		/// </remarks>
		public long BytesTotal { get; set; }

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// FileSize shows 0 until BytesTotal is set after a transfer.
			return string.Format("[FileName={0}, FileSize={1}, UploadMode={2}]", FileName, BytesTotal, UploadMode);
		}

		private readonly Guid _transferID;
	}
}
