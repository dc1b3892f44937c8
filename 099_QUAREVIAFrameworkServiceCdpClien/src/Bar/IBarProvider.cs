/*
 * Subscriptions to bars of a symbol built per a BarSpecification: the latest bar alone, the last
 * lookbackRange bars as a series, or the bars inside a time range.
 */
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClientContract.Bar
{
	public interface IBarProvider
	{
		IObserver<BarData> SubscribeOnLast(string legacySymbol, BarSpecification barSpecification);
		IObserver<ISeries<BarData>> SubscribeOnLastRange(string legacySymbol, BarSpecification barSpecification, uint lookbackRange);
		IObserver<ISeries<BarData>> SubscribeOnHistoricalRange(string legacySymbol, BarSpecification barSpecification, ITimeRange timeRange);
	}
}
