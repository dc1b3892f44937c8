/*
 * Numeric trading cell for a decimal position. It adds a HasPosition test and copies its displayed
 * text to the clipboard. It also exposes histogram and heatmap values through explicit
 * IMonitorCell members.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Columns;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    internal sealed class PositionCell : NumericTradingCell<decimal, decimal>, IPositionCell
    {
        #region --  Construction  ---

        #region -- Internal --

        public PositionCell(ISubscribableValueOutput<decimal> valueOutput,
            IPortfolioMonitorColumn column, IPortfolioMonitorRow row, ICellComparisonManager cellComparisonManager)
            : base(valueOutput, column, row, cellComparisonManager)
        {
        }

        #endregion -- Internal --

        #endregion --  Construction  ---

        #region -- Properties Definition --

        #region -- Public --

        public bool HasPosition
        {
            // True for any non-zero value, including negative ones: -5 gives true, while 0 and
            // null give false.
            get { return Value.HasValue && Value.Value != decimal.Zero; }
        }

        public override decimal? Value
        {
            // Null when the output holds no value.
            get { return SubscribableValueOutput.Value?.Value; }
        }

        #endregion -- Public --

        #endregion -- Properties Definition --

        #region -- Methods Definition --

        #region -- Protected Instance --

        protected override void UpdateClipboardText()
        {
            // Clipboard text equals the formatted text shown.
            ClipboardText = Text;
        }

        #endregion -- Protected Instance --

        #endregion -- Methods Definition --

        #region IPositionCell Members

        // Interface implementation
        double? IMonitorCell.HistogramValue
        {
            get
            {
                // Explicit IMonitorCell members return the same values as the public properties
                // from NumericTradingCell.
                return HistogramValue;
            }
        }

        // Interface implementation
        double? IMonitorCell.HeatmapValue
        {
            get
            {
                return HeatmapValue;
            }
        }

        #endregion
    }
}
