namespace QUAREVIA.Framework.Service.CdpClientContract.LabelList
{
	/// <summary>
	/// Type codes for label values; Undefined is 0xfe, outside the contiguous 0x00 to 0x0E range.
	/// Unknown, Int32, Long, FixedPoint and GroupedVolume name the same codes as Undefined, Int,
	/// Int64, Decimal and GroupedTradeVolume.
	/// </summary>
	public enum LabelDataType
	{
		Byte = 0x00,
		Bool = 0x01,
		Word = 0x02,
		Int = 0x03,
		Double = 0x04,
		Date = 0x05,
		Time = 0x06,
		String = 0x07,
		Decimal = 0x08,
		Int64 = 0x09,
		GroupedTradeVolume = 0x0A,
		Int16 = 0x0B,
		Float = 0x0C,
		Variant = 0x0D,
		VolumeAccArr = 0x0E,
		Undefined = 0xfe,
		Unknown = Undefined,
		Int32 = Int,
		Long = Int64,
		FixedPoint = Decimal,
		GroupedVolume = GroupedTradeVolume,

	}
}
