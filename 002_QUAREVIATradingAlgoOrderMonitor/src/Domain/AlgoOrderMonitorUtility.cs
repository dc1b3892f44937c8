/*
 * Answers two stateless questions. One is whether an order entity type is enabled under the given
 * enablement provider. The other is which OrderStatusFilter matches an OrderStatus. The first
 * checks a fixed list of fill and TCA entity types, each gated by its own study flag, and uses a
 * general rule for every other type. The second is a one-to-one switch that rejects unknown
 * statuses with an exception.
 */
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Domain
{
    public static class AlgoOrderMonitorUtility
    {
        /// <summary>
        /// Checks run in sequence and the first match returns, with each type compared by ==. A
        /// type given its own flag needs a branch above the final return, or it falls under the
        /// general rule instead.
        /// </summary>
        public static bool IsOrderEntityTypeEnabled(IEnablementProvider enablementProvider, OrderEntityType orderEntityType)
        {
            // The fill-related types depend only on their dedicated flags; IsStatic and the
            // general TCA flag play no part for them.
            if (orderEntityType == OrderEntityType.OrderFills)
            {
                return enablementProvider.IsOrderFillsStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.OrderFillQty)
            {
                return enablementProvider.IsOrderFillQtyStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.AggressiveFillQty)
            {
                return enablementProvider.IsAggressiveFillQtyStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.PassiveFillQty)
            {
                return enablementProvider.IsPassiveFillQtyStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.OrderAverageFillPrice)
            {
                return enablementProvider.IsOrderAverageFillPriceStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.OrderFracOfDailyVolume)
            {
                return enablementProvider.IsOrderFracOfDailyVolumeStudyEnabled();
            }

            // The TCA arrival, terminal, interval and slippage types are likewise gated by their
            // own flags only, so enabling the general TCA metric alone does not show them.
            if (orderEntityType == OrderEntityType.TcaArrivalAskPx)
            {
                return enablementProvider.IsTcaArrivalAskPxStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaArrivalBidPx)
            {
                return enablementProvider.IsTcaArrivalBidPxStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaArrivalMidPx)
            {
                return enablementProvider.IsTcaArrivalMidPxStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaTerminalAskPx)
            {
                return enablementProvider.IsTcaTerminalAskPxStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaTerminalBidPx)
            {
                return enablementProvider.IsTcaTerminalBidPxStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaTerminalMidPx)
            {
                return enablementProvider.IsTcaTerminalMidPxStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaMidRetBps)
            {
                return enablementProvider.IsTcaMidRetBpsStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaSpreadBps)
            {
                return enablementProvider.IsTcaSpreadBpsStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaSpreadCurr)
            {
                return enablementProvider.IsTcaSpreadCurrStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaIntervalVol)
            {
                return enablementProvider.IsTcaIntervalVolStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaIntervalVwap)
            {
                return enablementProvider.IsTcaIntervalVwapStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaIntervalVolInLimit)
            {
                return enablementProvider.IsTcaIntervalVolInLimitStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaIntervalVwapInLimit)
            {
                return enablementProvider.IsTcaIntervalVwapInLimitStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaIntervalTwap)
            {
                return enablementProvider.IsTcaIntervalTwapStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaParticipationRate)
            {
                return enablementProvider.IsTcaParticipationRateStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaArrivalMidSlipBps)
            {
                return enablementProvider.IsTcaArrivalMidSlipBpsStudyEnabled();
            }

            if (orderEntityType == OrderEntityType.TcaVwapSlipBps)
            {
                return enablementProvider.IsTcaVwapSlipBpsStudyEnabled();
            }

            // Any other type is enabled when it is static, and then the provider is not asked;
            // otherwise it is enabled only when the general TCA metric flag is on. For example, an
            // unlisted non-static type is hidden while IsTcaMetricEnabled returns false.
            return orderEntityType.IsStatic || enablementProvider.IsTcaMetricEnabled();
        }

        /// <summary>
        /// Maps each status one-to-one; only the names differ for Exceptions, which becomes
        /// Exception, and All, which becomes AllInLookBack.
        /// </summary>
        public static OrderStatusFilter ConvertOrderStatus(OrderStatus orderStatus)
        {
            switch (orderStatus)
            {
                case OrderStatus.Working:
                    return OrderStatusFilter.Working;
                case OrderStatus.Filled:
                    return OrderStatusFilter.Filled;
                case OrderStatus.Cancelled:
                    return OrderStatusFilter.Cancelled;
                case OrderStatus.Exceptions:
                    return OrderStatusFilter.Exception;
                case OrderStatus.Parked:
                    return OrderStatusFilter.Parked;
                case OrderStatus.All:
                    return OrderStatusFilter.AllInLookBack;
                default:
                    // A status outside the six cases throws AlgoOrderMonitorException with the
                    // value in its message, rather than falling back to a default filter.
                    throw ExceptionUtility.Create("Unexpected orderStatus: {0}.", orderStatus);
            }
        }
    }
}
