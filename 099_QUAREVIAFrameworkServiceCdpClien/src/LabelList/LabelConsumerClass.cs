using System;

namespace QUAREVIA.Framework.Service.CdpClientContract.LabelList
{
	/// <summary>
	/// Monitor uses bit 1, leaving bit 0 unused; BlotterColumns uses bit 2.
	/// </summary>
	[Flags]
	public enum LabelConsumerClass
	{
		None = 0,
		Monitor = 1 << 1,
		BlotterColumns = 1 << 2,
	}
}
