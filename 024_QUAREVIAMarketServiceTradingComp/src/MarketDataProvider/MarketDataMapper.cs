using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;

namespace QUAREVIA.Market.Service.TradingComponents.MarketDataProvider
{
    /// <summary>
    /// <see cref="MarketDataMapper"/> class.
    /// </summary>
    internal sealed class MarketDataMapper : EquatableType, IDataMapper<MarketData>
    {
        #region IDataMapper<MarketData> members

        /// <summary>
        /// Creates <see cref="MarketData"/> based on the data from the row.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <returns>The Market data.</returns>
        public MarketData Create(IDataRow dataRow)
        {
            // Column positions 0 to 11 must match the order of the label list built by
            // MarketDataProvider; reordering either side silently swaps fields.
            try
            {
                QUAREVIAUtils.VerifyNotNull(dataRow, nameof(dataRow));
                // Nullable reads let a missing price or volume stay null instead of becoming zero.
                var askPrice = dataRow.AsNullableDouble(0);
                var bidPrice = dataRow.AsNullableDouble(1);
                var lastTrade = dataRow.AsNullableDouble(2);
                var settlement = dataRow.AsNullableDouble(3);
                var lastTradeOrTodaySettlement = dataRow.AsNullableDouble(4);
                var yesterdaySettlement = dataRow.AsNullableDouble(5);
                var indicativeOpenPrice = dataRow.AsNullableDouble(6);
                var lastAskVolume = dataRow.AsNullableDecimal(7);
                var lastBidVolume = dataRow.AsNullableDecimal(8);
                var lastTradeVolume = dataRow.AsNullableDecimal(9);
                var lastTradeOrSettlementVolume = dataRow.AsNullableDecimal(10);
                // Session closed is read as a plain bool, so this column must always hold a value.
                var isSessionClosed = dataRow.AsBool(11);
                return new MarketData(
                    askPrice,
                    bidPrice,
                    lastTrade,
                    settlement,
                    lastTradeOrTodaySettlement,
                    yesterdaySettlement,
                    indicativeOpenPrice,
                    lastAskVolume,
                    lastBidVolume,
                    lastTradeVolume,
                    lastTradeOrSettlementVolume,
                    isSessionClosed);
            }
            catch (ArgumentNullException ex)
            {
                // NOTE: This is a safety net; however, we don't expect this method to be called with null argument.
                // This is always a result of invalid usage of <see cref="MarketData"/> class.
                Log.Error(ex, "[MarketDataMapper.Create] Argument is null: dataRow.");
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // NOTE: This is a safety net; however, we don't expect this as we it is internal constructed values.
                // This is always a result of invalid usage of <see cref="MarketData"/> class.
                Log.Error(ex, "[MarketDataMapper.Create] Error has occurred while getting price from the row: "
                              + "invalid index.");
            }
            catch (InvalidCastException ex)
            {
                // NOTE: This is a safety net; however, we don't expect this as we perform explicit cast before calling the method.
                // This is always a result of invalid usage of <see cref="MarketData"/> class.
                Log.Error(ex, "[MarketDataMapper.Create] Error has occurred while getting price from the row: "
                              + "invalid cast.");
            }

            // Any of the caught failures yields MarketData.Empty, which the observer treats as no
            // label data.
            return Empty;
        }

        /// <summary>
        /// Gets <see cref="MarketData"/>.
        /// </summary>
        public MarketData Empty => MarketData.Empty;

        #endregion
    }
}
