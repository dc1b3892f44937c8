/*
 * Builds string label data from a two-column row: column 0 is the value and column 1 is its
 * formatted text.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Market.Service.LabelComponents.LabelDataMappers
{
    public sealed class LabelStringDataMapper : EquatableType, IDataMapper <LabelObserverData<string>>
    {
        public LabelObserverData<string> Create(IDataRow dataRow)
        {
            string value = dataRow.AsString(0);
            string formattedValue = dataRow.AsString(1);

            if (!string.IsNullOrEmpty(value))
                return new LabelObserverData<string>(value, formattedValue);

            // A null or empty value yields data carrying only the row's completion flag, and the
            // formatted text is dropped.
            return new LabelObserverData<string>(dataRow.IsCompleted);
        }

        public LabelObserverData<string> Empty
        {
            get { return null; }
        }
    }
}
