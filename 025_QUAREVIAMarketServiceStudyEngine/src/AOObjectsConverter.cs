/*
 * Converts between the COM bar build specification and TimeSeriesSpecification in both directions,
 * and turns a COM parameter collection into a Parameters value. Both spec conversions leave the
 * per-field mapping to IcTimeSeriesDataConverter: one reads values from the COM object and
 * converts them, the other converts first and then calls the COM setters. In both, a COMException
 * is logged and rethrown as StudyEngineException with the original as inner exception. The class
 * is static and keeps no state between calls.
 */
namespace QUAREVIA.Market.Service.StudyEngine
{
    using AutomationLib;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data.TimeSeries;
    using QUAREVIA.Framework.Service.AoObjectsFactory;
    using QUAREVIA.Market.Service.StudyEngineContract;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Utility class to convert AO Objects to StudyEngine types.
    /// </summary>
    internal static class AOObjectsConverter
    {
        /// <summary>
        /// Converts parameter type provided as <see cref="int"/> into <see cref="CurveType"/>.
        /// </summary>
        /// <param name="curveType">Parameter type to convert.</param>
        /// <returns>Converted curve type.</returns>
        public static CurveType ConvertToCurveType(int curveType)
        {
            // A plain enum cast with no range check, so any int passes through unchanged,
            // including one with no named CurveType member.
            return (CurveType)curveType;
        }

        /// <summary>
        /// Converts <see cref="ICQGBarBuildSpec"/> to <see cref="TimeSeriesSpecification"/>.
        /// </summary>
        /// <param name="quareviaBarBuildSpec">Bar build specification to convert.</param>
        /// <returns>
        /// Time Series Specification built using Bar Build Specification settings.
        /// </returns>
        public static TimeSeriesSpecification ConvertToTimeSeriesSpecification(ICQGBarBuildSpec quareviaBarBuildSpec)
        {
            // Checked before any COM member is touched, so a null argument fails here rather than
            // inside the try.
            QUAREVIAUtils.VerifyArgumentNotNull(quareviaBarBuildSpec, "quareviaBarBuildSpec");

            var timeSeriesSpecification = new TimeSeriesSpecification();
            try
            {
                int timeInterval;
                int continuation;
                int contFutSpread;
                int distanceAdjust;
                // One COM call yields four related values; the last three are passed together to
                // build the Continuation, so they must come from the same call.
                quareviaBarBuildSpec.GetTimeInterval(
                    out timeInterval,
                    out continuation,
                    out contFutSpread,
                    out distanceAdjust);
                timeSeriesSpecification.TimeInterval =
                    IcTimeSeriesDataConverter.ToTimeInterval(timeInterval);
                timeSeriesSpecification.Continuation =
                    IcTimeSeriesDataConverter.ToContinuation(continuation, contFutSpread, distanceAdjust);

                int recalculationMode;
                int recalcCustomInMinutes;
                // The custom minutes value goes with the mode and is passed alongside it.
                quareviaBarBuildSpec.GetRecalculationMode(out recalculationMode, out recalcCustomInMinutes);
                timeSeriesSpecification.RecalculationMode =
                    IcTimeSeriesDataConverter.ToRecalculationMode(recalculationMode, recalcCustomInMinutes);

                string sessionRestriction = quareviaBarBuildSpec.SessionRestriction;
                string sessionName        = quareviaBarBuildSpec.CustomSessionName;
                string sessionTypeId      = quareviaBarBuildSpec.CustomSessionTypeId;
                // The argument order here (name, type id, restriction) differs from the order in
                // which the properties are read above.
                timeSeriesSpecification.SessionSpecification =
                    IcTimeSeriesDataConverter.ToSessionSpecification(sessionName, sessionTypeId, sessionRestriction);

                int quareviaTickFilter = quareviaBarBuildSpec.TickTypesFilter;
                timeSeriesSpecification.TickFilters = IcTimeSeriesDataConverter.ToTickFilter(quareviaTickFilter);

                int quareviaSalesCondition = quareviaBarBuildSpec.SalesCondition;
                timeSeriesSpecification.SalesCondition =
                    IcTimeSeriesDataConverter.ToSalesCondition(quareviaSalesCondition);

                timeSeriesSpecification.ClosePriceMode  = quareviaBarBuildSpec.ClosePriceMode;
                // The price scale is never read from the COM object; every converted specification
                // gets the default scale.
                timeSeriesSpecification.PriceScale      = QUAREVIA.Framework.Domain.Data.TimeSeries.PriceScale.Default;
            }
            catch (COMException quareviaComEx)
            {
                // Only COMException is caught; any other exception from the converter helpers
                // reaches the caller unwrapped, and the half-filled specification is discarded in
                // either case.
                const string errorMsg = "Failed to convert 'ICQGBarBuildSpec' to 'TimeSeriesSpecification'.";
                Log.Error(quareviaComEx, "[{0}.{1}] : {2}", nameof(AOObjectsConverter), nameof(ConvertToTimeSeriesSpecification), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaComEx);
            }

            return timeSeriesSpecification;
        }

        /// <summary>
        /// Converts <see cref="TimeSeriesSpecification"/> to <see cref="ICQGBarBuildSpec"/>.
        /// </summary>
        /// <param name="aoObjectsFactory">AO object factory instance.</param>
        /// <param name="timeSeriesSpecification">Time Series Specification to convert.</param>
        /// <returns>
        /// Bar Build Specification initialized with Time Series Specification settings.
        /// </returns>
        public static ICQGBarBuildSpec ConvertToBarBuildSpecification(IAoObjectsFactory aoObjectsFactory, TimeSeriesSpecification timeSeriesSpecification)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(aoObjectsFactory, "aoObjectsFactory");
            QUAREVIAUtils.VerifyArgumentNotNull(timeSeriesSpecification, "timeSeriesSpecification");

            try
            {
                // Created inside the try, so a COMException during creation is reported with the
                // same conversion message.
                ICQGBarBuildSpec quareviaBarBuildSpec = aoObjectsFactory.CreateQuareviaBarBuildSpec();

                int quareviaTimeInterval = IcTimeSeriesDataConverter.FromTimeInterval(timeSeriesSpecification.TimeInterval);
                int quareviaContinuation;
                int quareviaContFutSpread;
                int quareviaDistanceAdjust;
                IcTimeSeriesDataConverter.FromContinuation(
                    timeSeriesSpecification.Continuation,
                    out quareviaContinuation,
                    out quareviaContFutSpread,
                    out quareviaDistanceAdjust);

                int quareviaRecalculationMode;
                // This is unsigned here and cast to int at the setter; in an unchecked context,
                // values above int.MaxValue would become negative.
                uint quareviaRecalcCustomInMinutes;
                IcTimeSeriesDataConverter.FromRecalculationMode(
                    timeSeriesSpecification.RecalculationMode,
                    out quareviaRecalculationMode,
                    out quareviaRecalcCustomInMinutes);

                int quareviaTickFilter = IcTimeSeriesDataConverter.FromTickFilter(timeSeriesSpecification.TickFilters);
                int quareviaSalesCondition = IcTimeSeriesDataConverter.FromSalesCondition(timeSeriesSpecification.SalesCondition);

                string sessionRestriction;
                string sessionName;
                string sessionTypeId;
                IcTimeSeriesDataConverter.FromSessionSpecification(
                    timeSeriesSpecification.SessionSpecification,
                    out sessionName,
                    out sessionTypeId,
                    out sessionRestriction);

                // All conversions above finish before the first setter runs, so a conversion
                // failure never leaves the new COM object partly set.
                quareviaBarBuildSpec.SetTimeInterval(quareviaTimeInterval, quareviaContinuation, quareviaContFutSpread, quareviaDistanceAdjust);
                quareviaBarBuildSpec.SetRecalculationMode(quareviaRecalculationMode, (int)quareviaRecalcCustomInMinutes);
                quareviaBarBuildSpec.SetTickTypesFilter(quareviaTickFilter);
                quareviaBarBuildSpec.SetSalesCondition(quareviaSalesCondition);
                quareviaBarBuildSpec.SetSessionRestriction(sessionRestriction);
                quareviaBarBuildSpec.SetCustomSessionName(sessionName);
                quareviaBarBuildSpec.SetClosePriceMode(timeSeriesSpecification.ClosePriceMode);

                // Each call returns a fresh COM object, and the caller becomes responsible for it.
                return quareviaBarBuildSpec;
            }
            catch (COMException quareviaComEx)
            {
                const string errorMsg = "Failed to convert 'TimeSeriesSpecification' to 'ICQGBarBuildSpec'.";
                Log.Error(quareviaComEx, "[{0}.{1}] : {2}", nameof(AOObjectsConverter), nameof(ConvertToBarBuildSpecification), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaComEx);
            }
        }

        /// <summary>
        /// Creates immutable collection of AO objects study parameters.
        /// </summary>
        /// <param name="quareviaParameterCollection">Collection of AO objects study parameters.</param>
        /// <param name="parametersToIgnore">Parameter types that should be ignored during the conversion.</param>
        /// <returns>Immutable collection of AO objects study parameters.</returns>
        public static Parameters CreateParameterCollection(
            ICQGCollection quareviaParameterCollection, params ParameterClass[] parametersToIgnore)
        {
            // Count is read once. The list is sized for every entry even though skipped entries
            // make the final list shorter.
            int count = quareviaParameterCollection.Count;
            var parameter = new List<Parameter>(count);

            // Left null when no classes are to be ignored; the null check in the loop then lets
            // every class through. Repeated entries in the ignore array collapse in the set.
            HashSet<ParameterClass> paramClassesToIgnore = null;
            if (!CollectionsUtil.IsEmpty(parametersToIgnore))
            {
                paramClassesToIgnore = new HashSet<ParameterClass>();
                foreach (var paramClass in parametersToIgnore)
                {
                    paramClassesToIgnore.Add(paramClass);
                }
            }

            for (int i = 0; i < count; ++i)
            {
                var parameters = (ICQGParameter)quareviaParameterCollection[i];
                // Color signal parameters (names starting with "ColorSignal") are always dropped,
                // whatever the ignore list says, and before their type bits are decoded.
                if (AOUtils.IsColorSignalParameter(parameters))
                {
                    continue;
                }

                // Class comes from the low byte of the COM Type and kind from bits 16 to 23. For
                // example, Type 0x00010003 has low byte 3, which gives Input, and (0x00010003 &
                // 0x00ff0000) >> 16 = 1, which gives Display.
                ParameterClass paramClass = AOUtils.GetParameterClass(parameters);
                ParameterType paramType = AOUtils.GetParameterType(parameters);
                // The ignore test runs after both decodes but only uses the class; a parameter is
                // never filtered by its type.
                if (paramClassesToIgnore != null && paramClassesToIgnore.Contains(paramClass))
                {
                    continue;
                }

                // Entries keep the COM collection's order, with their value taken in string form.
                parameter.Add(new Parameter(parameters.Name, parameters.ValueAsString, paramClass, paramType));
            }

            return new Parameters(parameter);
        }
    }
}
