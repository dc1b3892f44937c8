/*
 * Reduces a series of at most two timestamped arrays to one nullable value. With one entry, that
 * entry's value is returned; with two, the second is preferred and the first is the fallback when
 * the second yields nothing. A null, empty or over-long series gives null, as does any array not
 * holding exactly one element; errors are logged in all of these cases except the empty series.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Market.Service.StudyEngine.Expression
{
    internal static class ExpressionEffectiveValue
    {
        public static double? Transform(ISeries<TimeStampedArray> valueSeries)
        {
            if (!validateSeries(valueSeries))
                return null;
            if (valueSeries.Length == 1)
                return getFirstItemFromArray(valueSeries[0]);
            var valueFromLastSymbols = getFirstItemFromArray(valueSeries[1]);
            // Example: arrays [5] and [7] give 7; [5] and an empty array give 5, after the empty
            // array's error is logged.
            if (!valueFromLastSymbols.HasValue)
                return getFirstItemFromArray(valueSeries[0]);
            return valueFromLastSymbols;
        }

        private static bool validateSeries(ISeries<TimeStampedArray> valueSeries)
        {
            if (valueSeries == null || valueSeries.Length > 2)
            {
                Log.Error("[ExpressionEffectiveValue.validateSeries] : A series of expression values is incorrect - '{0}'. It can't contain more than two items.", valueSeries);
                return false;
            }
            if (valueSeries.Length == 0)
            {
                return false;
            }
            return true;
        }

        private static double? getFirstItemFromArray(TimeStampedArray timeStampedArray)
        {
            if (timeStampedArray.Count != 1)
            {
                Log.Error("[ExpressionEffectiveValue.getFirstItemFromArray] : A series provides incorrect array of expression values - '{0}'", timeStampedArray);
                return null;
            }
            return timeStampedArray[0];
        }
    }
}
