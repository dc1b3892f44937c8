/*
 * Maps date and time label rows to DateTime values, choosing the row reader by label class. Values
 * that arrive without text are formatted through the injected DateTimeFormatter, so
 * exchange-offset values get the time zone shift.
 */
using System;

using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.LabelComponents.LabelDataMappers
{
    public sealed class LabelDateTimeDataMapper : LabelDataMapperBase<DateTime>
    {
        private readonly DateTimeFormatter _dateTimeFormatter;

        public LabelDateTimeDataMapper(LabelClass labelClass, bool isValueFormatted, DateTimeFormatter dateTimeFormatter)
            : base(labelClass, isValueFormatted)
        {
            // Required because LabelUtility builds this mapper with isValueFormatted false, so
            // every value's text comes from the formatter.
            _dateTimeFormatter = QUAREVIAUtils.EnsureArgumentNotNull(dateTimeFormatter, "dateTimeFormatter");
        }

        protected override DateTime? GetValue(IDataRow dataRow, int index)
        {
            // Accepts the same three classes as DateTimeFormatter. For any other class, once
            // Verify returns, the null result makes Create return an empty item.
            switch (LabelClass)
            {
                case LabelClass.Date:
                    return dataRow.AsNullableDate(index);

                case LabelClass.ExchOffsetDateTime:
                    return dataRow.AsNullableUtcDateTime(index);

                case LabelClass.ExchOffsetTime:
                    return dataRow.AsNullableUtcTime(index);

                default:
                    QUAREVIAUtils.Verify(false, "Invalid label class for Date\\Time label: {0}", LabelClass);
                    return null;
            }
        }

        protected override string FormatValue(DateTime value)
        {
            return _dateTimeFormatter.Format(value);
        }
    }
}
