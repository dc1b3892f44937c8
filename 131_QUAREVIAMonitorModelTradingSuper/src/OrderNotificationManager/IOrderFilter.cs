using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager
{
	/// <summary>
	/// Provides working orders filter functionality for concrete outputs and values.
	/// </summary>
	public interface IOrderFilter
	{
		/// <summary>
		/// Sets parameters to the current OrderFilter
		/// </summary>
		void SetParameters(IEnumerable<IOrderState> newOrders, IContractCustomPriceCalculator priceCalculator,
			double price, PriceType priceType, double? bestBidPrice, double? bestAskPrice);

		/// <summary>
		/// Returns filtered orders corresponding to custom filter usages.
		/// </summary>
		/// <returns> OrderFilteringResult </returns>
		OrderFilteringResult Filter();
	}
}
