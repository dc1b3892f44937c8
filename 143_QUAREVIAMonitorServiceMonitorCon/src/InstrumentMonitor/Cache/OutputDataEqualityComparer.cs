namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.Cache
{
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor;

    /// <summary>
    /// Matches indicators by kind, name ignoring case, tree position and curve tag, so different
    /// curve instances for the same curve still match.
    /// </summary>
    internal sealed class OutputDataEqualityComparer : IEqualityComparer<IndicatorData>
    {
        public bool Equals(IndicatorData x, IndicatorData y)
        {
            // Two empty indicators are always equal, whatever else they hold.
            if (x.IsEmpty == y.IsEmpty && x.IsEmpty)
            {
                return true;
            }
            if (x.IsEmpty != y.IsEmpty)
            {
                return false;
            }
            if (x.IsCondition != y.IsCondition)
            {
                return false;
            }
            if (!string.Equals(x.IndicatorName, y.IndicatorName, System.StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (!Equals(x.StudyPositionInTree, y.StudyPositionInTree))
            {
                return false;
            }

            // Compare curve tags - it isn't sufficient to compare the curves because the same bar may have several curve instances.
            return string.Equals(x.Curve.Tag, y.Curve.Tag, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Leaves out the curve tag and ignores case in the name, as Equals does. Indicators that
        /// compare equal get the same hash.
        /// </summary>
        public int GetHashCode(IndicatorData obj)
        {
            int result = HashCodeUtility.SEED;
            if (obj.IsEmpty) // empty condition or empty output data
            {
                return HashCodeUtility.hash(result, obj.IsEmpty);
            }

            result = HashCodeUtility.hash(result, obj.IsCondition);
            result = HashCodeUtility.hash(result, obj.IndicatorName == null ? null : obj.IndicatorName.ToUpperInvariant());
            
            result = HashCodeUtility.hash(result, obj.StudyPositionInTree);

            return result;
        }
    }
}
