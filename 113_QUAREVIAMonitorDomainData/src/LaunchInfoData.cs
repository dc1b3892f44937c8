/*
 * Bundles what a launch needs for a symbol: the proposed and full symbol, chart specification,
 * gateway account, price, trade side and detailed DOM hints. The shorter constructors chain into
 * the full one and fill missing values with INVALID_ACCOUNT_ID (0), INVALID_PRICE,
 * TradeSide.Undefined and null hints. Both symbol fields stay writable; the rest are readonly.
 */
namespace QUAREVIA.Monitor.Domain.Data
{
	public sealed class LaunchInfoData
	{
		const int INVALID_ACCOUNT_ID = 0;

		public readonly Market.Service.StudyEngineContract.IChartSpecification ChartSpecification;

		public string ProposedSymbol;
		public string FullSymbol;
		public readonly int GatewayAccountId;

		public readonly double Price;
		/// <summary>
		/// int.MinValue converted to double; Price holds this value whenever one of the two shorter
		/// constructors was used.
		/// </summary>
		public const double INVALID_PRICE = int.MinValue;

		public readonly TradeSide TradeSide;
		public readonly DetailedDomLaunchHints DetailedDomLaunchHints;

		public LaunchInfoData(string proposedSymbol, string fullSymbol, Market.Service.StudyEngineContract.IChartSpecification chartSpecification)
			: this(proposedSymbol, fullSymbol, chartSpecification, INVALID_ACCOUNT_ID)
		{
		}

		public LaunchInfoData(string proposedSymbol, string fullSymbol, Market.Service.StudyEngineContract.IChartSpecification chartSpecification, int gatewayAccountId)
			: this(proposedSymbol, fullSymbol, chartSpecification, gatewayAccountId, INVALID_PRICE, TradeSide.Undefined, null)
		{
		}

		public LaunchInfoData(string proposedSymbol, string fullSymbol, Market.Service.StudyEngineContract.IChartSpecification chartSpecification,
			int gatewayAccountId, double price, TradeSide tradeSide, DetailedDomLaunchHints detailedDomLaunchHints)
		{
			ProposedSymbol = proposedSymbol;
			FullSymbol = fullSymbol;
			ChartSpecification = chartSpecification;
			GatewayAccountId = gatewayAccountId;
			Price = price;
			TradeSide = tradeSide;
			DetailedDomLaunchHints = detailedDomLaunchHints;
		}
	}
}
