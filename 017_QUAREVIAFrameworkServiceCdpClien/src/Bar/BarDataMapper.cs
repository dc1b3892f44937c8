/*
 * Maps one CDP data row into a new BarData by reading the time, open, close, high, low and volume
 * columns at the positions given by BarParameter; BarProvider shares a single instance with its
 * value builders.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Bar;

namespace QUAREVIA.Framework.Service.CdpClient.Bar
{
    sealed class BarDataMapper : EquatableType, IDataMapper<BarData>
    {
        BarData IDataMapper<BarData>.Create(IDataRow dataRow)
        {
            var documentQuote = new BarData();
            populate(documentQuote, dataRow);
            return documentQuote;
        }

        public BarData Empty
        {
            // Empty yields null, not a default BarData instance.
            get { return null; }
        }

        static void populate(BarData barData, IDataRow dataRow)
        {
            // Each column index is the enum ordinal, so the indexes match only while
            // BarParameter's order matches the column list that BarQuery builds from the same enum
            // names.
            barData.UtcTime = dataRow.AsUtcDateTime((int)BarParameter.Time);
            barData.Open = dataRow.AsNullableDouble((int)BarParameter.Open);
            barData.Close = dataRow.AsNullableDouble((int)BarParameter.Close);
            barData.High = dataRow.AsNullableDouble((int)BarParameter.High);
            barData.Low = dataRow.AsNullableDouble((int)BarParameter.Low);
            barData.Volume = dataRow.AsNullableDecimal((int)BarParameter.Volume);
        }
    }
}
