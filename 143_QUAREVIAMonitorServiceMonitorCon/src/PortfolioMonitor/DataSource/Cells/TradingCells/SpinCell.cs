/*
 * A portfolio monitor control cell that shows an order size from SpinCellData. The formatted size
 * is used as both the display text and the clipboard text, while CellValue exposes the raw
 * OrderSize. Its tooltip is always empty.
 */
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Model.Data;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    internal sealed class SpinCell : TradingControlCell<SpinCellData>,
        IPortfolioMonitorCell
    {
        public SpinCell(IPortfolioMonitorColumn column, IPortfolioMonitorRow row,
            IValueOutput<SpinCellData> valueOutput, ICellComparisonManager cellComparisonManager)
            : base(column, row, valueOutput, cellComparisonManager)
        {
        }

        public ToolTipData GetToolTipData()
        {
            return new ToolTipData(string.Empty, string.Empty);
        }

        protected override void UpdateText()
        {
            // The base class calls this only when the value changes, so Text holds a cached string
            // rather than being rebuilt on each paint.
            Text = LastValue.FormattedOrderSize;
        }

        protected override void UpdateClipboardText()
        {
            ClipboardText = LastValue.FormattedOrderSize;
        }

        public override object CellValue
        {
            // The raw size, not the formatted text, is the value exposed for this cell.
            get { return LastValue.OrderSize; }
        }
    }
}
