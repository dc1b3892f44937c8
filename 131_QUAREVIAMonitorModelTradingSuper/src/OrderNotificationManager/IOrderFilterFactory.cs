using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager
{
	/// <summary>
	/// Provides the service functionality of filter creation and filter cache.
	/// </summary>
	public interface IOrderFilterFactory
	{
		/// <summary>
		/// Filters may come from a cache, so one instance can be shared. Call SetParameters before
		/// every Filter call.
		/// </summary>
		IOrderFilter GetWorkingOrdersFilter(SymbolId symbolId, OrderValueCalculationMode orderValueCalculationMode);
	}
}
