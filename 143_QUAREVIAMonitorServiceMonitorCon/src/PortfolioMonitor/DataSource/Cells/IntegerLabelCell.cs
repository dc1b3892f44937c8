/*
 * Numeric label cell for an integer output that exposes the value as a nullable double, so it fits
 * the double-valued numeric base.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    #region Using Directives

    using QUAREVIA.Market.Domain.Data.Output;
    using QUAREVIA.Monitor.Service.MonitorControllerContract;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

    #endregion

    internal sealed class IntegerLabelCell : NumericLabelCell<int, double>
    {
        #region Constructors

        public IntegerLabelCell(ISubscribableValueOutput<int> labelOutput,
                                IPortfolioMonitorColumn column,
                                IPortfolioMonitorRow row,
                                ICellComparisonManager cellComparisonManager) :
            base(labelOutput, column, row, cellComparisonManager)
        {
        }

        #endregion

        #region Overrides of NumericLabelCell<double[nullable=ON]>

        public override double? Value
        {
            get
            {
                var value = SubscribableValueOutput.Value == null ? (int?)null : SubscribableValueOutput.Value.Value;
                // Every int converts to double exactly, so 42 becomes 42.0; a missing value stays
                // null.
                return value.HasValue ? (double?)value.Value : null;
            }
        }

        #endregion
    }
}
