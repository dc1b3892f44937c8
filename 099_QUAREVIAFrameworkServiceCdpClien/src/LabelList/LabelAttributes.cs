using System;

namespace QUAREVIA.Framework.Service.CdpClientContract.LabelList
{
	/// <summary>
	/// Bit flags for label attributes; AllAvailable must be extended whenever a flag is added.
	/// LabelListRequestMask is what a label list request asks for (every attribute);
	/// AllExceptDynamic leaves out the indications that change with the market.
	/// </summary>
	[Flags]
	public enum LabelAttributes
	{
		None = 0,
		LabelId = 1 << 0,
		LabelName = 1 << 1,
		LabelFullName = 1 << 2,
		LabelShortName = 1 << 3,
		IsFastMarketIndicationNeeded = 1 << 4,
		IsNewHighIndicationNeeded = 1 << 5,
		IsNewLowIndicationNeeded = 1 << 6,
		IsPriceFormattingPossible = 1 << 7,
		LabelClass = 1 << 8,
		OutputValueType = 1 << 9,
		LabelDescription = 1 << 10,
		IsVolumeFormattingPossible = 1 << 11,
		LabelCategory = 1 << 12,
		ConsumerClass = 1 << 13,
		AllAvailable = None |
						LabelId |
						LabelName |
						LabelFullName |
						LabelShortName |
						IsFastMarketIndicationNeeded |
						IsNewHighIndicationNeeded |
						IsNewLowIndicationNeeded |
						IsPriceFormattingPossible |
						LabelClass |
						OutputValueType |
						LabelDescription |
						IsVolumeFormattingPossible |
						LabelCategory |
						ConsumerClass,
		LabelListRequestMask = AllAvailable,
		AllExceptDynamic = AllAvailable & ~(IsFastMarketIndicationNeeded | IsNewHighIndicationNeeded | IsNewLowIndicationNeeded),
	}
}
