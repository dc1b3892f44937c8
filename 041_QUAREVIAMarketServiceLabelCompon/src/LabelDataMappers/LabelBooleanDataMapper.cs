/*
 * Reads boolean label values via AsBool and relies on LabelDataMapperBase for the rest. Its
 * default formatting yields "True" or "False" when the row brings no text of its own.
 */
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;

namespace QUAREVIA.Market.Service.LabelComponents.LabelDataMappers
{
    public sealed class LabelBooleanDataMapper : LabelDataMapperBase<bool>
    {
        public LabelBooleanDataMapper(LabelClass labelClass, bool isValueFormatted)
            : base(labelClass, isValueFormatted)
        {
        }

        protected override bool? GetValue(IDataRow dataRow, int index)
        {
            return dataRow.AsBool(index);
        }
    }
}
