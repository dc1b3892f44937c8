/*
 * Extends LabelOutput for date-time labels so the displayed text follows changes of the time zone
 * offset. The base output supplies the mapped value, and this class formats it again with the
 * shared formatter whenever the current offset differs from the one used last.
 */
using System;

using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Core.TimeContract;

namespace QUAREVIA.Market.Service.LabelComponents
{
    public sealed class DateTimeLabelOutput : LabelOutput<DateTime>
    {
        private readonly DateTimeFormatter _dateTimeFormatter;
        private readonly ITimeZoneManager _timeZoneManager;

        //
        // internal state
        //
        private OutputData<DateTime> _lastOutputData;
        /// <summary>
        /// Offset that was applied to the cached text in _lastOutputData; it is compared on each
        /// read to detect a time zone change.
        /// </summary>
        private TimeSpan _lastTimeZoneOffset;

        //
        // constructor
        //
        public DateTimeLabelOutput(ILabelProvider labelProvider, string cdpLabelId, string symbol, Guid optionContextId, IDataMapper<LabelObserverData<DateTime>> dataMapper, DateTimeFormatter dateTimeFormatter, ITimeZoneManager timeZoneManager)
            : base(labelProvider, cdpLabelId, symbol, optionContextId, dataMapper)
        {
            _dateTimeFormatter = dateTimeFormatter;
            _timeZoneManager = timeZoneManager;
        }

        //
        // methods
        //
        protected override OutputData<DateTime> GetValue()
        {
            OutputData<DateTime> rawValue = base.GetValue();
            
            TimeSpan timeZoneOffset = _timeZoneManager.GetTimeZoneOffset();
            // Formatting happens again on the first read that has data, or after an offset change;
            // e.g. a cached "10:00" under +1 hour becomes "11:00" once the offset reads +2 hours.
            if (_lastOutputData == null || _lastTimeZoneOffset != timeZoneOffset)
            {
                if (rawValue != null)
                {
                    _lastTimeZoneOffset = timeZoneOffset;
                    string formattedValue = _dateTimeFormatter.Format(rawValue.Value);
                    _lastOutputData = new OutputData<DateTime>(rawValue.Value, formattedValue);
                    return _lastOutputData;
                }
            }

            // set to null value if necessary
            if (rawValue == null || !_lastOutputData.Value.Equals(rawValue.Value))
                _lastOutputData = rawValue;
            return _lastOutputData;
        }
    }
}
