/*
 * Immutable snapshot of one contract's account statistics: the open position plus the working buy
 * and sell orders, held in readonly fields that the constructor sets once.
 */
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    [System.Diagnostics.DebuggerStepThrough]
    public sealed class AccountStatisticsData
    {
        /// <summary>
        /// Buy orders come before sell orders in the argument list, so swapping the arguments
        /// silently swaps the two sides.
        /// </summary>
        public AccountStatisticsData(OrdersPositionData positionData, WorkingOrdersData workingBuyOrdersData, WorkingOrdersData workingSellOrdersData)
        {
            OrdersPositionData = positionData;
            WorkingSellOrdersData = workingSellOrdersData;
            WorkingBuyOrdersData = workingBuyOrdersData;
        }

        public readonly OrdersPositionData OrdersPositionData;
        public readonly WorkingOrdersData WorkingBuyOrdersData;
        public readonly WorkingOrdersData WorkingSellOrdersData;

        /// <summary>
        /// This value is pushed to subscribers when a request fails, is canceled or cannot be read.
        /// Each of its three parts is the matching Unknown value.
        /// </summary>
        public static AccountStatisticsData Unknown = new AccountStatisticsData(OrdersPositionData.UnknownPosition, WorkingOrdersData.Unknown, WorkingOrdersData.Unknown);
    }
}
