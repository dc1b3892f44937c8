/*
 * Widens OrderFilter's price match so that a cell counts every order comparing at or beyond the
 * cell price on the split ladder for the given price type, instead of one exact price.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    internal class SummationOrderFilter : OrderFilter
    {
        #region Constructors

        public SummationOrderFilter(IOrdPosTrkUtility ordPosTrkUtility, IPriceComparator priceComparator)
            :base(ordPosTrkUtility)
        {
            _priceComparator = priceComparator.EnsureArgumentNotNull("priceComparator");
        }

        #endregion

        #region Protected methods

        protected override bool IsPricesMatch(double orderPrice, double cellPrice, PriceType priceType)
        {
            // A result of 0 or more matches. For example, if an order compares past the cell price
            // on the split ladder, it counts toward that cell, as does an order at the cell price.
            return _priceComparator.CompareOnSplitLadder(orderPrice, cellPrice, priceType) >= 0;
        }

        #endregion

        #region Private fields

        private readonly IPriceComparator _priceComparator;

        #endregion
    }
}
