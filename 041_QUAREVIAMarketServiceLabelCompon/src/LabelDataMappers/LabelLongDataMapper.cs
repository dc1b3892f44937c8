/*
 * Reads a label column as a nullable 64-bit integer for the shared label mapper base; the label
 * class and formatting flag go to the base unchanged.
 */
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;

namespace QUAREVIA.Market.Service.LabelComponents.LabelDataMappers
{
    public sealed class LabelLongDataMapper : LabelDataMapperBase<long>
    {
        public LabelLongDataMapper(LabelClass labelClass, bool isValueFormatted)
            : base(labelClass, isValueFormatted)
        {
        }

        protected override long? GetValue(IDataRow dataRow, int index)
        {
            return dataRow.AsNullableInt64(index);
        }
    }
}
