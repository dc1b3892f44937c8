/*
 * Numeric trading cell whose output value and displayed value are both decimal, so the value goes
 * from the output to the cell with no conversion.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    internal sealed class DecimalTradingCell : NumericTradingCell<decimal, decimal>
    {
        #region --  Construction  ---

        #region -- Internal --

        public DecimalTradingCell(ISubscribableValueOutput<decimal> valueOutput,
            IPortfolioMonitorColumn column, IPortfolioMonitorRow row, ICellComparisonManager cellComparisonManager)
            : base(valueOutput, column, row, cellComparisonManager)
        {
        }

        #endregion -- Internal --

        #endregion --  Construction  ---

        #region -- Properties Definition --

        #region -- Public --

        // Interface implementation
        public override decimal? Value
        {
            // Null when the output currently holds no value; otherwise the decimal inside it.
            get { return SubscribableValueOutput.Value?.Value; }
        }

        #endregion -- Public --

        #endregion -- Properties Definition --
    }
}
