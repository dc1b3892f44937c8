using System;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	public interface IContractCustomPriceCalculator : IObserverStateProvider, IReleasable
	{
		event EventHandler<EventArgs> PriceChanged;

		/// <summary>
		/// market data of instrument calculator is created for
		/// </summary>
		MarketData MarketData { get; }

		/// <summary>
		/// Calculates the custom or market price at the distance.
		/// </summary>
		PriceKey? GetLastPrice(int distance);

		/// <summary>
		/// Takes a PriceKey, so custom and market prices with the same value stay distinct.
		/// </summary>
		int? GetDistance(PriceKey price);

		/// <summary>
		/// Works on a plain price and ignores DOM compression, as does
		/// GetLastNotCompressedMarketPrice.
		/// </summary>
		int? GetNotCompressedDistance(double price);

		/// <summary>
		/// Rounds raw price to the nearest "acceptable" price on DOM (to ladder price).
		/// </summary>
		/// <param name="price">Raw price.</param>
		/// <returns>Rounded price.</returns>
		double? RoundToNearest(double price);

		double? GetLastMarketPrice(int distance);

		double? GetLastNotCompressedMarketPrice(int distance);

		bool HasCustomPrice { get; }
	}
}
