/*
 * Creates a new order filter on each request, picking the filter class from the calculation mode
 * and giving it the price comparator for the symbol. The caching filters hold their parameters and
 * result per instance, so each caller gets its own filter state.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceComparatorManager;


namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    internal sealed class OrderFilterFactory : IOrderFilterFactory
    {
        internal OrderFilterFactory(IOrdPosTrkUtility ordPosTrkUtility, IPriceComparatorManager priceComparatorManager)
        {
            _ordPosTrkUtility = ordPosTrkUtility.EnsureArgumentNotNull("ordPosTrkUtility");
            _priceComparatorManager = priceComparatorManager.EnsureArgumentNotNull("priceComparatorManager");
        }

        #region Public methods

        /// <summary>
        /// Creates a filter for working orders.
        /// </summary>
        /// <param name="symbolId">The symbol identifier that corresponds filtered object.</param>
        /// <param name="orderValueCalculationMode">The order display mode.</param>
        public IOrderFilter GetWorkingOrdersFilter(SymbolId symbolId, OrderValueCalculationMode orderValueCalculationMode)
        {
            // The comparator is fetched before the switch for every mode, even though the plain
            // OrderFilter case does not take one.
            var priceComparator = _priceComparatorManager.GetPriceComparator(symbolId);

            switch (orderValueCalculationMode)
            {
                case OrderValueCalculationMode.TotalWorkingOrdersSizeAtPriceLadder:
                    return new OrderFilter(_ordPosTrkUtility);

                // This filter counts every order at or beyond the cell price on the split ladder;
                // see SummationOrderFilter.
                case OrderValueCalculationMode.TotalWorkingOrdersSizeCalculatedWithinDistanceFromCursor:
                    return new SummationOrderFilter(_ordPosTrkUtility, priceComparator);

                // Produces results that may carry the non-output-price flag, with the nearest
                // order placed first.
                case OrderValueCalculationMode.NearestOutOfViewWorkingOrder:
                    return new NearestOutOfViewWorkingOrderFilter(_ordPosTrkUtility, priceComparator);

                // Keeps only the orders strictly between the best bid and best ask.
                case OrderValueCalculationMode.InsideMarketWorkingOrders:
                    return new InsideMarketWorkingOrderFilter(_ordPosTrkUtility, priceComparator);

                // An unlisted mode is logged and thrown through ExceptionUtils.CreateAndLog, so
                // any new mode value without its own case fails here.
                default:
                    throw ExceptionUtils.CreateAndLog("OrderFilterFactory", "GetWorkingOrdersFilter",
                        "Incorrect order display mode: {0}.", orderValueCalculationMode);
            }
        }

        #endregion

        #region Private fields

        private readonly IOrdPosTrkUtility _ordPosTrkUtility;
        private readonly IPriceComparatorManager _priceComparatorManager;

        #endregion
    }
}
