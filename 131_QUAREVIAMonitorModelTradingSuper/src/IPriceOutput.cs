/*
 * A subscribable price output that can also return its price already formatted.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Domain.Data.CellsData;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	public interface IPriceOutput : ISubscribableValueOutput<PriceData>
	{
		FormattedPriceData GetFormattedPriceData();
	}
}
