namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	/// <summary>
	/// Defines output that is used for showing warning box if order was not placed because of 
	/// intersecting order ranges (buy limit hides window for buy stop or sell limit for sell stop and vice a versa).
	/// </summary>
	public interface IOrderTypeSuppressionDistanceOutput
	{
		/// <summary>
		/// Each side is reported separately and may be null.
		/// </summary>
		int? StopsSuppressedByLimitsRangeOnBuySide { get; }

		int? StopsSuppressedByLimitsRangeOnSellSide { get; }
	}
} // namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
