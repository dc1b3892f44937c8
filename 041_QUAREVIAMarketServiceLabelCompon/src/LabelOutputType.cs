namespace QUAREVIA.Market.Service.LabelComponents
{
    public enum LabelOutputType
    {
        /// <summary>
        /// Undefined is the zero value, so an unset field reads as Undefined.
        /// </summary>
        Undefined,
        Int,
        Bool,
        Double,
        DateTime,
        String,
        TimeSpan,
        Decimal,
        Int64,
        GroupedTradeVolume,
        /// <summary>Used by 143's DataSourceLabelCellManager.</summary>
        Int32 = Int,
        /// <summary>Used by 143's DataSourceLabelCellManager.</summary>
        Boolean = Bool,
        /// <summary>Used by 143's DataSourceLabelCellManager.</summary>
        Long = Int64,
        /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
        Numeric = Double,
        /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
        AggregationOnBoolean = 11,
        /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
        AggregationOnInt = 12,
        /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
        Histogram = GroupedTradeVolume,
        /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
        HalfstepHeatmap = 14,
        /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
        Enum = 15,
        /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
        Integer = Int,
        /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
        DateAndTime = DateTime
    }
}
