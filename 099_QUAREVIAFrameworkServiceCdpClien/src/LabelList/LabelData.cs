using System.Diagnostics;

namespace QUAREVIA.Framework.Service.CdpClientContract.LabelList
{
	/// <summary>
	/// The data references to the information service
	/// </summary>
	[DebuggerStepThrough]
	public sealed class LabelData
	{
		/// <summary>Constructor</summary>
		public LabelData(string cdpLabelTypeId, string name, string fullName, string shortName, string description, LabelDataType type,
			bool isFastMarketIndicationNeeded, bool isNewHighIndicationNeeded, bool isNewLowIndicationNeeded, bool isPriceFormattingPossible,
			LabelClass @class, bool isVolumeFormattingPossible, string labelCategory, LabelConsumerClass consumerClass)
		{
			// Every argument is stored unchecked, so null strings are allowed. Empty instead fills
			// each string with string.Empty and uses the Undefined, InfoClass0 and None values.
			CdpLabelTypeId = cdpLabelTypeId;
			LabelName = name;
			FullName = fullName;
			ShortName = shortName;
			Type = type;
			IsFastMarketIndicationNeeded = isFastMarketIndicationNeeded;
			IsNewHighIndicationNeeded = isNewHighIndicationNeeded;
			IsNewLowIndicationNeeded = isNewLowIndicationNeeded;
			IsPriceFormattingPossible = isPriceFormattingPossible;
			Class = @class;
			Description = description;
			IsVolumeFormattingPossible = isVolumeFormattingPossible;
			LabelCategory = labelCategory;
			ConsumerClass = consumerClass;
		}

		/// <summary>Cdp label type reference</summary>
		public string CdpLabelTypeId { get; private set; }
		/// <summary>Label name</summary>
		public string LabelName { get; private set; }
		/// <summary>Label full name</summary>
		public string FullName { get; private set; }
		/// <summary>Label short name</summary>
		public string ShortName { get; private set; }

		/// <summary>Label description</summary>
		public string Description { get; private set; }
		/// <summary>Label type (See <see cref="LabelDataType"/>)</summary>
		public LabelDataType Type { get; private set; }

		/// <summary>This property is fulfilled when the misc item is "Fast".</summary>
		public bool IsFastMarketIndicationNeeded { get; private set; }

		/// <summary>If it returns true, the user should ask for the new high indication when subscribing.</summary>
		public bool IsNewHighIndicationNeeded { get; private set; }

		/// <summary>If it returns true, the user should ask for the new low indication when subscribing.</summary>
		public bool IsNewLowIndicationNeeded { get; private set; }

		/// <summary>Flag to drive, if a Price Formatting Service (PFS) is possible or not</summary>
		public bool IsPriceFormattingPossible { get; private set; }

		/// <summary>Label class</summary>
		public LabelClass Class { get; private set; }

		/// <summary>Flag to drive, if a Price Formatting Service (PFS) is possible or not for volume</summary>
		public bool IsVolumeFormattingPossible { get; private set; }

		/// <summary>Label category</summary>
		public string LabelCategory { get; private set; }

		/// <summary>Consumer class</summary>
		public LabelConsumerClass ConsumerClass { get; private set; }  

		/// <summary>Represents empty <see cref="LabelData"/>.</summary>
		public static LabelData Empty = new LabelData(
			string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, LabelDataType.Undefined, false, false, false, false,
			LabelClass.InfoClass0, false, string.Empty, LabelConsumerClass.None);
	}
}
