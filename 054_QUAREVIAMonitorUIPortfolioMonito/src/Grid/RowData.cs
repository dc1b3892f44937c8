using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
  /// <summary>
  /// Pairs a portfolio monitor row with its index and grid handle; the row is required, the two
  /// numbers are stored unchecked.
  /// </summary>
  internal sealed class RowData
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="RowData"/> class.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="index">The index.</param>
    /// <param name="gridHandle">The grid handle.</param>
    public RowData(IPortfolioMonitorRow row, int index, int gridHandle)
    {
      // Throws for a null row; index and grid handle take any value, including negative ones.
      Row = QUAREVIAUtils.EnsureArgumentNotNull(row, "row");
      Index = index;
      GridHandle = gridHandle;
    }

    /// <summary>
    /// Gets the row.
    /// </summary>
    /// <value>
    /// The row.
    /// </value>
    public IPortfolioMonitorRow Row { get; private set; }

    /// <summary>
    /// Gets the index.
    /// </summary>
    /// <value>
    /// The index.
    /// </value>
    public int Index { get; private set; }

    /// <summary>
    /// Gets the grid handle.
    /// </summary>
    /// <value>
    /// The grid handle.
    /// </value>
    public int GridHandle { get; private set; }
  }
}
