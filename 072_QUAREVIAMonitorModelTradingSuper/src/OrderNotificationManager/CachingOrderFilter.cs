using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Model.Data;


namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    /// <summary>
    /// Base for filters that compute their result once per parameter set. Subclasses implement
    /// FilterOrders and read the protected properties that SetParameters fills in.
    /// </summary>
    internal abstract class CachingOrderFilter : IOrderFilter
    {
        #region Implementation of IOrderFilter

        /// <summary>
        /// Filters collection of orders.
        /// </summary>
        /// <returns>
        /// Returns <see cref="OrderFilteringResult"/> object.
        /// </returns>
        public OrderFilteringResult Filter()
        {
            // The result is cached until SetParameters runs again. Repeated Filter calls with
            // unchanged parameters return the same object without filtering again.
            if (_filteringResult == null)
            {
                if (Orders == null)
                {
                    // Before any parameters are set there is nothing to filter. An empty result is
                    // logged and cached instead of throwing, so callers always receive a non-null
                    // result.
                    Log.Error("[OrderFilter.CachingOrderFilter] Filtering performed before SetParameters method called.");
                    _filteringResult = new OrderFilteringResult(new IOrderState[0], false);
                }
                else
                {
                    _filteringResult = FilterOrders();
                }
            }

            return _filteringResult;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sets necessary parameters for orders filtering.
        /// <para>Should be called before each call of Filter method.
        /// </para>
        /// </summary>
        /// <param name="newOrders">Orders that user requested to filter.</param>
        /// <param name="priceCalculator">The price calculator.</param>
        /// <param name="price">Some user-specific price.</param>
        /// <param name="priceType">The price type.</param>
        /// <param name="bestBidPrice">Price of the nearest bid order (may be <c>null</c>).</param>
        /// <param name="bestAskPrice">Price of the nearest ask order (may be <c>null</c>).</param>
        public void SetParameters(IEnumerable<IOrderState> newOrders,
                                    IContractCustomPriceCalculator priceCalculator,
                                    double price,
                                    PriceType priceType,
                                    double? bestBidPrice,
                                    double? bestAskPrice)
        {
            // Only the order collection is checked. The price calculator and both best prices are
            // stored as given and may be null.
            QUAREVIAUtils.VerifyArgumentNotNull(newOrders, "newOrders");

            Orders = newOrders;
            PriceCalculator = priceCalculator;
            Price = price;
            PriceType = priceType;
            BestBidPrice = bestBidPrice;
            BestAskPrice = bestAskPrice;

            // We should reset previously cached result because parameters has CHANGED!
            _filteringResult = null;
        }
        #endregion

        #region Protected methods and properties

        /// <summary>
        /// Gets orders that user requested to filter.
        /// </summary>
        protected IEnumerable<IOrderState> Orders { get; private set; }

        /// <summary>
        /// The price calculator.
        /// </summary>
        protected IContractCustomPriceCalculator PriceCalculator { get; private set; }

        /// <summary>
        /// Some user-specific price.
        /// </summary>
        protected double Price { get; private set; }

        /// <summary>
        /// The price type.
        /// </summary>
        protected PriceType PriceType { get; private set; }

        /// <summary>
        /// Price of the nearest bid order (may be <c>null</c>).
        /// </summary>
        protected double? BestBidPrice { get; private set; }

        /// <summary>
        /// Price of the nearest ask order (may be <c>null</c>).
        /// </summary>
        protected double? BestAskPrice { get; private set; }

        /// <summary>
        /// Filters collection of orders.
        /// </summary>
        /// <returns>
        /// Returns <see cref="OrderFilteringResult"/> object.
        /// </returns>
        protected abstract OrderFilteringResult FilterOrders();

        #endregion

        #region Private fields and methods

        /// <summary>
        /// Null means no result has been computed for the current parameters yet.
        /// </summary>
        private OrderFilteringResult _filteringResult;

        #endregion
    }
}
