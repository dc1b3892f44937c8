using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// Converts the settings of a time series to and from the values of the host's bar build
    /// specification. The host values are: the time interval in minutes; the continuation as its
    /// code with two flags (0 or 1) for the futures spread and the distance adjustment (equalized
    /// closes); the recalculation mode as its <see cref="RecalculationModeCode"/> with the custom
    /// period in minutes; tick filters and sales condition as their enum values; the session
    /// group as custom name and type id (a Guid, empty for the standard sessions) and the session
    /// restriction as text.
    /// </summary>
    public static class IcTimeSeriesDataConverter
    {
        private const uint SECONDS_IN_MINUTE = 60;

        /// <summary>
        /// Converts the host time interval (minutes).
        /// </summary>
        public static TimeInterval ToTimeInterval(int timeInterval)
        {
            return TimeInterval.Minutely(timeInterval);
        }

        /// <summary>
        /// Converts to the host time interval (minutes).
        /// </summary>
        public static int FromTimeInterval(TimeInterval timeInterval)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(timeInterval, "timeInterval");
            return timeInterval.Minutes;
        }

        /// <summary>
        /// Converts the host continuation settings.
        /// </summary>
        public static Continuation ToContinuation(int continuation, int contFutSpread, int distanceAdjust)
        {
            return new Continuation(continuation, contFutSpread != 0, distanceAdjust != 0);
        }

        /// <summary>
        /// Converts to the host continuation settings.
        /// </summary>
        public static void FromContinuation(Continuation continuation, out int quareviaContinuation, out int contFutSpread, out int distanceAdjust)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(continuation, "continuation");
            quareviaContinuation = continuation.Code;
            contFutSpread = continuation.UsesFuturesSpread ? 1 : 0;
            distanceAdjust = continuation.EqualizeCloses ? 1 : 0;
        }

        /// <summary>
        /// Converts the host recalculation mode and its custom period in minutes.
        /// </summary>
        public static RecalculationMode ToRecalculationMode(int recalculationMode, int recalcCustomInMinutes)
        {
            return RecalculationMode.GetRecalculationMode((RecalculationModeCode)recalculationMode,
                unchecked((uint)recalcCustomInMinutes) * SECONDS_IN_MINUTE);
        }

        /// <summary>
        /// Converts to the host recalculation mode and its custom period in minutes (0 when the
        /// mode has no period).
        /// </summary>
        public static void FromRecalculationMode(RecalculationMode recalculationMode, out int quareviaRecalculationMode, out uint recalcCustomInMinutes)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(recalculationMode, "recalculationMode");
            quareviaRecalculationMode = (int)recalculationMode.Code;
            var periodMode = recalculationMode as EndOfBarAndPeriodRecalculationMode;
            recalcCustomInMinutes = periodMode != null ? periodMode.Seconds / SECONDS_IN_MINUTE : 0;
        }

        /// <summary>
        /// Converts the host tick filter.
        /// </summary>
        public static TickFilters ToTickFilter(int tickFilter)
        {
            return (TickFilters)tickFilter;
        }

        /// <summary>
        /// Converts to the host tick filter.
        /// </summary>
        public static int FromTickFilter(TickFilters tickFilters)
        {
            return (int)tickFilters;
        }

        /// <summary>
        /// Converts the host sales condition.
        /// </summary>
        public static SalesCondition ToSalesCondition(int salesCondition)
        {
            return (SalesCondition)salesCondition;
        }

        /// <summary>
        /// Converts to the host sales condition.
        /// </summary>
        public static int FromSalesCondition(SalesCondition salesCondition)
        {
            return (int)salesCondition;
        }

        /// <summary>
        /// Converts the host session settings.
        /// </summary>
        /// <param name="sessionName">Custom session name; empty for the standard sessions.</param>
        /// <param name="sessionTypeId">Custom session type id (a Guid); empty for the standard sessions.</param>
        /// <param name="sessionRestriction">Session restriction text.</param>
        public static SessionSpecification ToSessionSpecification(string sessionName, string sessionTypeId, string sessionRestriction)
        {
            Guid typeId = string.IsNullOrEmpty(sessionTypeId) ? Guid.Empty : new Guid(sessionTypeId);
            return new SessionSpecification(new SessionGroup(sessionName, typeId), new SessionFilter(sessionRestriction), SessionFlags.None);
        }

        /// <summary>
        /// Converts to the host session settings.
        /// </summary>
        public static void FromSessionSpecification(SessionSpecification sessionSpecification, out string sessionName, out string sessionTypeId, out string sessionRestriction)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(sessionSpecification, "sessionSpecification");
            SessionGroup group = sessionSpecification.SessionGroup;
            sessionName = group.GroupName;
            sessionTypeId = group.IsQuareviaStandard ? string.Empty : group.GroupTypeId.ToString();
            sessionRestriction = sessionSpecification.SessionFilter.ToString();
        }
    }
}
