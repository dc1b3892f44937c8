/*
 * Numeric trading cell for double values. Unlike the decimal cell it is not sealed, and it sets
 * its clipboard text from the text it displays.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    internal class DoubleTradingCell : NumericTradingCell<double, double>
    {
        #region --  Construction  ---

        #region -- Internal --

        public DoubleTradingCell(ISubscribableValueOutput<double> valueOutput,
            IPortfolioMonitorColumn column, IPortfolioMonitorRow row, ICellComparisonManager cellComparisonManager)
            : base(valueOutput, column, row, cellComparisonManager)
        {
        }

        #endregion -- Internal --

        #endregion --  Construction  ---

        #region -- Properties Definition --

        #region -- Public --

        // Interface implementation
        public override double? Value
        {
            // Null while the output holds no value.
            get { return SubscribableValueOutput.Value?.Value; }
        }

        protected override void UpdateClipboardText()
        {
            // Copying gives exactly the formatted text the cell shows.
            ClipboardText = Text;
        }

        #endregion -- Public --
        #endregion -- Properties Definition --
    }
}
