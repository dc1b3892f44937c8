namespace QUAREVIA.Framework.Service.CdpClientContract.LabelList
{
	/// <summary>
	/// Numeric class codes from 0x00 to 0x1c, one per kind of value a label carries, such as price,
	/// volume or date.
	/// </summary>
	public enum LabelClass
	{
		InfoClass0 = 0x00000000,
		InfoClassDate = 0x00000001,
		InfoClassDateTime = 0x00000002,
		InfoClassPercent = 0x00000003,
		InfoClassPrice = 0x00000004,
		InfoClassPriceBate = 0x00000005,
		InfoClassPriceDelta = 0x00000006,
		InfoClassTime = 0x00000007,
		InfoClassTimeDelta = 0x00000008,
		InfoClassVolume = 0x00000009,
		InfoClassVolumeDelta = 0x0000000a,
		InfoClassOpenInterest = 0x0000000b,
		InfoClassOpenInterestDelta = 0x0000000c,
		InfoClassInteger = 0x0000000d,
		InfoClassBoolean = 0x0000000e,
		InfoClassElliottMajor = 0x0000000f,
		InfoClassElliottIntermediate = 0x00000010,
		InfoClassElliottMinor = 0x00000011,
		InfoClassSlope = 0x00000012,
		InfoClassResidual = 0x00000013,
		InfoClassRsquared = 0x00000014,
		InfoClassGreek = 0x00000015,
		InfoClassPc = 0x00000016,
		InfoClassAbstime = 0x00000017,
		InfoClassAbstimeDelta = 0x00000018,
		InfoClassYield = 0x00000019,
		InfoClassYieldBate = 0x0000001a,
		InfoClassYieldDelta = 0x0000001b,
		InfoClassCouponRate = 0x0000001c,
	}
}
