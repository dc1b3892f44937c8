using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.Service.MetricsContract;
using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
using QUAREVIA.Market.Service.ColumnManagerContract;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper
{
  /// <summary>
  /// Represents a view components used by the Option View.
  /// </summary>
  internal sealed class OptionWindowComponents
  {
    /// <summary>
    /// Gets the CDP adapter component.
    /// </summary>
    public ICdpAdapter CdpAdapter { get; private set; }

    /// <summary>
    /// Gets the refreshing manager component.
    /// </summary>
    public IRefreshingManager RefreshingManager { get; private set; }

    /// <summary>
    /// Gets the dataflow tracker component.
    /// </summary>
    public IDataflowTracker DataflowTracker { get; private set; }

    /// <summary>
    /// Gets the option column manager component.
    /// </summary>
    public IOptionColumnManager ColumnManager { get; private set; }

    /// <summary>
    /// Gets the time zone manager component.
    /// </summary>
    public ITimeZoneManager TimeZoneManager { get; private set; }

    /// <summary>
    /// Gets the ini file component.
    /// </summary>
    public IIniFile IniFile { get; private set; }

    /// <summary>
    /// Gets the preference manager component.
    /// </summary>
    public IPreferenceManager PreferenceManager { get; private set; }

    /// <summary>
    /// Gets the COM object factory component.
    /// </summary>
    public IAoObjectsFactory AoObjectsFactory { get; private set; }

    /// <summary>
    /// Gets the RTD linkbuilder component.
    /// </summary>
    public IRtdLinkBuilder RtdLinkBuilder { get; private set; }

    /// <summary>
    /// Gets the expression resolution manager component.
    /// </summary>
    public IExpressionResolutionManager ExpressionResolutionManager { get; private set; }

    /// <summary>
    /// Gets the metric reporter component.
    /// </summary>
    public IMetricReporter MetricReporter { get; private set; }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="aoObjectsFactory">A COM object factory component.</param>
    /// <param name="cdpAdapter">A CDP adapter component.</param>
    /// <param name="refreshingManager">A refreshing manager component.</param>
    /// <param name="iniFile">An ini file component.</param>
    /// <param name="columnManager">A column manager.</param>
    /// <param name="timeZoneManager">A time zone manager.</param>
    /// <param name="dataflowTracker">A verbose dataflow tracker.</param>
    /// <param name="preferenceManager">A preference manager.</param>
    /// <param name="rtdLinkBuilder">A RTD Linkbuilder.</param>
    /// <param name="expressionResolutionManager">An expression resolution manager.</param>
    /// <param name="metricReporter">A metric reporter.</param>
    public OptionWindowComponents(
      ICdpAdapter cdpAdapter,
      IRefreshingManager refreshingManager,
      IDataflowTracker dataflowTracker,
      IOptionColumnManager columnManager,
      ITimeZoneManager timeZoneManager,
      IIniFile iniFile,
      IPreferenceManager preferenceManager,
      IAoObjectsFactory aoObjectsFactory,
      IRtdLinkBuilder rtdLinkBuilder,
      IExpressionResolutionManager expressionResolutionManager,
      IMetricReporter metricReporter)
    {
      // Arguments are stored as given with no null checks, so any of these properties may be null.
      CdpAdapter = cdpAdapter;
      RefreshingManager = refreshingManager;
      DataflowTracker = dataflowTracker;
      ColumnManager = columnManager;
      TimeZoneManager = timeZoneManager;
      IniFile = iniFile;
      PreferenceManager = preferenceManager;
      AoObjectsFactory = aoObjectsFactory;
      RtdLinkBuilder = rtdLinkBuilder;
      // Parameter order differs from the XML doc list; callers must follow the signature.
      ExpressionResolutionManager = expressionResolutionManager;
      MetricReporter = metricReporter;
    }
  }
}
