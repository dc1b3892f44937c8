/*
 * Renders a DateTime as invariant-culture text, using a pattern chosen by the label class.
 * Exchange-offset date-times and times are first shifted by the time zone manager's current
 * offset, while plain dates are left as they are. LabelUtility hands one instance to both the data
 * mapper and DateTimeLabelOutput, so both produce the same text.
 */
using System;
using System.Globalization;

using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Market.Service.LabelComponents
{
    public sealed class DateTimeFormatter
    {
        private readonly ITimeZoneManager _timeZoneManager;
        private readonly LabelClass _labelClass;

        internal const string DATE_TIME_PATTERN = "MM-dd-yy HH:mm";
        internal const string DATE_PATTERN = "d";
        internal const string TIME_PATTERN = "t";

        //
        // constructor
        //
        public DateTimeFormatter(ITimeZoneManager timeZoneManager, LabelClass labelClass)
        {
            _timeZoneManager = QUAREVIAUtils.EnsureArgumentNotNull(timeZoneManager, "timeZoneManager");
            _labelClass = labelClass;
        }

        //
        // methods
        //
        public string Format(DateTime value)
        {
            string pattern = string.Empty;

            // Only three label classes have a pattern. For any other class, once Verify returns,
            // the empty pattern makes ToString use the general "G" format.
            switch (_labelClass)
            {
                case LabelClass.ExchOffsetDateTime:
                    pattern = DATE_TIME_PATTERN;
                    break;

                case LabelClass.Date:
                    pattern = DATE_PATTERN;
                    break;

                case LabelClass.ExchOffsetTime:
                    pattern = TIME_PATTERN;
                    break;

                default:
                    QUAREVIAUtils.Verify(false, "Invalid label class for Date\\Time label: {0}", _labelClass);
                    break;
            }

            DateTime dateTimeValue = value;
            // The offset is read on every call, so the same value formats differently once the
            // offset changes; e.g. 22:30 with a +3 hour offset prints as "01:30".
            if (_labelClass != LabelClass.Date)
            {
                TimeSpan timeZoneOffset = _timeZoneManager.GetTimeZoneOffset();
                dateTimeValue = value.Add(timeZoneOffset);
            }

            return dateTimeValue.ToString(pattern, CultureInfo.InvariantCulture);
        }
    }
}
