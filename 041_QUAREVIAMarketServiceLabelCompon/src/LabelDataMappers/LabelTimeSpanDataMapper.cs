/*
 * Reads a label column as a nullable TimeSpan and formats it as hours and minutes, adding a day
 * count once it reaches one day.
 */
using System;
using System.Globalization;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;

namespace QUAREVIA.Market.Service.LabelComponents.LabelDataMappers
{
    public sealed class LabelTimeSpanDataMapper : LabelDataMapperBase<TimeSpan>
    {
        internal const string DAY_TIME_SPAN_PATTERN = "d\\:hh\\:mm";
        internal const string TIME_SPAN_PATTERN = "hh\\:mm";

        public LabelTimeSpanDataMapper(LabelClass labelClass, bool isValueFormatted)
            : base(labelClass, isValueFormatted)
        {
        }

        protected override TimeSpan? GetValue(IDataRow dataRow, int index)
        {
            return dataRow.AsNullableTimeSpan(index);
        }

        protected override string FormatValue(TimeSpan value)
        {
            // The colons are escaped as custom TimeSpan formats require; 5 hours 7 minutes gives
            // 05:07, and 1 day 2 hours 3 minutes gives 1:02:03.
            string pattern = value.TotalDays < 1 ? TIME_SPAN_PATTERN : DAY_TIME_SPAN_PATTERN;

            return value.ToString(pattern, CultureInfo.InvariantCulture);
        }
    }
}
