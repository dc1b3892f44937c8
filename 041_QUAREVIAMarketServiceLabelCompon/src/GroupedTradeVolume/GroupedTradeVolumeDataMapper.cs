using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Market.Service.LabelComponents.GroupedTradeVolume
{
    internal sealed class GroupedTradeVolumeDataMapper: IDataMapper<GroupedTradeVolumeData>
    {
        /// <summary>
        /// Column name of the trade status label; the output subscribes under this name, so the two
        /// must stay the same.
        /// </summary>
        public const string TRADE_STATUS_LABEL = @"TradeStatus";

        public GroupedTradeVolumeData Empty
        {
            get { return GroupedTradeVolumeData.Empty;}
        }

        /// <summary>
        ///     Creates <see cref="GroupedTradeVolumeData"/> from the row using the following columns:
        ///     0 - GroupedTradeVolume, 1 - TradeStatus by names.
        /// </summary>
        /// <param name="dataRow">Data row which was received from Cdp.</param>
        /// <exception cref="ArgumentNullException">Normally shouldn't be thrown. Indicates internal logic error.</exception>
        /// <returns>
        ///     <see cref="GroupedTradeVolumeData"/> on success, <see cref="GroupedTradeVolumeData.Empty"/> on error.
        /// </returns>
        public GroupedTradeVolumeData Create(IDataRow dataRow)
        {
            try
            {
                QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");

                decimal? groupedVolume = dataRow.AsNullableDecimal(0);
                // Any status other than NoTrade counts as traded recently.
                TradeStatus tradeStatus = CdpTradeStatusUtility.GetTradeStatus(dataRow.AsNullableDouble(1));

                // A missing volume gives Empty even when a trade status is present.
                return groupedVolume != null
                    ? new GroupedTradeVolumeData(groupedVolume.Value, tradeStatus != TradeStatus.NoTrade)
                    : Empty;
            }
            catch (ArgumentNullException ex)
            {
                Log.Error(ex, "[GroupedTradeVolumeDataMapper.Create] Argument is null: dataRow.");
            }
            catch (ArgumentOutOfRangeException ex)
            {
                Log.Error(ex, "[GroupedTradeVolumeDataMapper.Create] Error has occurred while getting price from the row: invalid index.");
            }
            catch (InvalidCastException ex)
            {
                Log.Error(ex, "[GroupedTradeVolumeDataMapper.Create] Error has occurred while getting price from the row: invalid cast.");
            }

            return Empty;
        }
    }
}
