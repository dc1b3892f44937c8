namespace QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo
{
	/// <summary>
	/// Members carry explicit, non-sequential codes; keep these values unchanged.
	/// </summary>
	public enum TickSizeType
	{
		Undefined = 0,
		Constant = 67,
		PriceDependent = 80,
		MonthTillExpirationDependent = 77
	}
}
