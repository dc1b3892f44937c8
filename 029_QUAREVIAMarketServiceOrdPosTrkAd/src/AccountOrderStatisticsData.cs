/*
 * Immutable lot counts for one account's orders, split into working and filled lots per side, plus
 * a separate hang figure. The public constructor stores values without checks, and the private
 * parameterless one builds Empty, whose properties keep the decimal default of zero.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public sealed class AccountOrderStatisticsData
    {
        public static readonly AccountOrderStatisticsData Empty = new AccountOrderStatisticsData();

        public AccountOrderStatisticsData(decimal buyWorkingOrdersLots, decimal sellWorkingOrdersLots,
            decimal buyFilledOrdersLots, decimal sellFilledOrdersLots, decimal hangOrdersLots)
        {
            BuyWorkingOrdersLots = buyWorkingOrdersLots;
            SellWorkingOrdersLots = sellWorkingOrdersLots;
            BuyFilledOrdersLots = buyFilledOrdersLots;
            SellFilledOrdersLots = sellFilledOrdersLots;
            HangOrdersLots = hangOrdersLots;
        }

        /// <summary>
        /// Used only by Empty, so every property stays zero.
        /// </summary>
        private AccountOrderStatisticsData()
        {
        }

        public decimal BuyWorkingOrdersLots { get; private set; }

        public decimal SellWorkingOrdersLots { get; private set; }

        public decimal BuyFilledOrdersLots { get; private set; }

        public decimal SellFilledOrdersLots { get; private set; }

        public decimal HangOrdersLots { get; private set; }
    }
}
