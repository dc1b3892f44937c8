namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>Type of aggregating.</summary>
    public enum AggregationGrouping
    {
        /// <summary>Time aggregation.</summary>
        Time,
        
        /// <summary>Frequency aggregation.</summary>
        Frequency
    }
}
