/*
 * Reads fixed-point label values as nullable decimals. Values without text get the base class's
 * invariant-culture string; e.g. 12.50m prints as "12.50", because decimal keeps its scale.
 */
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;

namespace QUAREVIA.Market.Service.LabelComponents.LabelDataMappers
{
    public sealed class LabelDecimalDataMapper : LabelDataMapperBase<decimal>
    {
        public LabelDecimalDataMapper(LabelClass labelClass, bool isValueFormatted)
            : base(labelClass, isValueFormatted)
        {
        }

        protected override decimal? GetValue(IDataRow dataRow, int index)
        {
            return dataRow.AsNullableDecimal(index);
        }
    }
}
