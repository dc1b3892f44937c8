namespace QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo
{
	/// <summary>
	/// Members carry explicit, non-sequential codes; keep these values unchanged. MonthIndependent
	/// and MonthDependent are other names of Constant and MonthTillExpirationDependent.
	/// </summary>
	public enum TickSizeType
	{
		Undefined = 0,
		Constant = 67,
		PriceDependent = 80,
		MonthTillExpirationDependent = 77,
		MonthIndependent = Constant,
		MonthDependent = MonthTillExpirationDependent
	}
}
