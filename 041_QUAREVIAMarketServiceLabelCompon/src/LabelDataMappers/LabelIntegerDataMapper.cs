/*
 * Reads integer label values via AsNullableInt32. Create in LabelDataMapperBase turns them into
 * observer data and formats them in invariant culture when the row holds no display text.
 */
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;

namespace QUAREVIA.Market.Service.LabelComponents.LabelDataMappers
{
    public sealed class LabelIntegerDataMapper : LabelDataMapperBase<int>
    {
        public LabelIntegerDataMapper(LabelClass labelClass, bool isValueFormatted)
            : base(labelClass, isValueFormatted)
        {
        }

        protected override int? GetValue(IDataRow dataRow, int index)
        {
            return dataRow.AsNullableInt32(index);
        }
    }
}
