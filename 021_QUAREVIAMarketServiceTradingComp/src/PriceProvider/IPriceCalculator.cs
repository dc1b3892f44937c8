using System.Collections.Generic;
using QUAREVIA.Framework.Service.CdpClientContract;
using TickSizeInfo = QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;

namespace QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider
{
    /// <summary>
    /// Implements the means of price distance calculation.
    /// </summary>
    public interface IPriceCalculator
    {
        /// <summary>
        /// Sets collection of tick size data for a particular symbol.
        /// </summary>
        /// <param name="tickSizeDataCollection">Tick size data collection.</param>
        void SetTickSizeData(IEnumerable<TickSizeInfo.TickSizeData> tickSizeDataCollection);

        /// <summary>
        /// Updates origin price with the given one.
        /// </summary>
        /// <param name="originPrice">Origin price.</param>
        void UpdateOriginPrice(double? originPrice);

        /// <summary>
        /// Gets price that is corresponds to the given distance from origin price.
        /// </summary>
        /// <param name="distance">Price distance.</param>
        /// <returns>Price if feed request was successfull, <c>null</c> otherwise.</returns>
        double? GetPrice(int distance);

        /// <summary>
        /// Gets distance from origin price for the given price.
        /// </summary>
        /// <param name="price">Price to distance calculation.</param>
        /// <returns>Price distance if request was successful, <c>null</c> otherwise.</returns>
        int? GetDistance(double price);

        /// <summary>
        /// Rounds to nearest the given price.
        /// </summary>
        /// <param name="price">Price double to round.</param>
        double? RoundToNearest(double price);
    }
}
