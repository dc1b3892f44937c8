namespace QUAREVIA.Market.Service.VisualParametersContract
{
  /// <summary>
  /// Persisted as a byte after the conditions, so existing values must keep their numbers.
  /// </summary>
  public enum DataType : byte
  {
    None = 0,
    Double,
    Bool,
    String,
    DateTime,
    /// <summary>Used by 143's PortfolioMonitorDataSource.</summary>
    Unknown = 5,
    /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
    Enum = 6,
    /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
    Numeric = Double,
    /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
    Text = String,
    /// <summary>Used by 143's PortfolioMonitorLabelColumn.</summary>
    QuantityDistribution = 7,
    /// <summary>Used by 143's FiltersManager.</summary>
    Number = Double,
    /// <summary>Used by 143's VisualParametersContextHolder.</summary>
    Undefined = 8,
    /// <summary>Used by 143's PortfolioMonitorIndicatorColumn.</summary>
    Boolean = Bool,
    /// <summary>Same as DateTime (054's PortfolioMonitorMenuManager).</summary>
    Time = DateTime
  }
}
