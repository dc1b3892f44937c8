/*
 * Turns one DOM recordset row into a DomData value by reading ten columns by fixed position, 0
 * through 9. It falls back to DomData.Empty when the row has no price or no volume, or when
 * reading it throws InvalidOperationException. DomDataProvider keeps one static instance and
 * passes it to each full DOM subscription.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;

namespace QUAREVIA.Framework.Service.CdpClient.Dom
{
    internal sealed class DomDataMapper : EquatableType, IDataMapper<DomData>
    {
        public DomData Create(IDataRow dataRow)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");

            try
            {
                // Column positions are fixed: timestamp, price, price type, volume, working order
                // size, market, the two at-the-open values, the null flag, then the DOM timestamp.
                // A row in another column order fills the wrong fields.
                var timestamp = dataRow.AsUtcDateTime(0);
                var price = dataRow.AsNullableDouble(1);
                var priceType = (PriceType)dataRow.AsInt32(2);
                var volume = dataRow.AsNullableDecimal(3);
                var workingOrderSize = dataRow.AsNullableUInt64(4);
                var market = dataRow.AsString(5);
                var atTheOpenQuantity = dataRow.AsNullableDecimal(6);
                var atTheOpenQuantityAtPrice = dataRow.AsNullableInt32(7);
                var isEstimatedAtTheOpenFeedQtyNull = dataRow.AsBool(8);
                var domTimestamp = dataRow.AsUtcDateTime(9);

                // Only price and volume decide whether the row is empty; the other nullable
                // columns pass into DomData as null.
                if (price != null && volume != null)
                {
                    return new DomData(priceType, price.Value, volume.Value, timestamp, workingOrderSize, market, atTheOpenQuantity, atTheOpenQuantityAtPrice, isEstimatedAtTheOpenFeedQtyNull, domTimestamp);
                }
                else
                {
                    return this.Empty;
                }
            }
            catch (InvalidOperationException ex)
            {
                Log.Error(ex, "[DomDataMapper.Create] Cannot create DomData instance.");
                return this.Empty;
            }
        }

        public DomData Empty
        {
            get { return DomData.Empty; }
        }
    }
}
