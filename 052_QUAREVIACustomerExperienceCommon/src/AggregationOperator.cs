using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>Operator for multiple values aggregating.</summary>
    public enum AggregationOperator
    {
        /// <summary>Value sum.</summary>
        Sum,

        /// <summary>Values average.</summary>
        Average,

        /// <summary>Lowest value.</summary>
        Minimum,

        /// <summary>Highest value.</summary>
        Maximum,
        
        /// <summary>Number of values.</summary>
        Count,
        
        /// <summary>Values standard deviation.</summary>
        StandardDeviation
    }
}
