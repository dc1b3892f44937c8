/*
 * Numeric label cell for a double output that exposes the output's current value as a nullable
 * double.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    #region Using Directives

    using QUAREVIA.Market.Domain.Data.Output;
    using QUAREVIA.Monitor.Service.MonitorControllerContract;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

    #endregion

    internal sealed class DoubleLabelCell : NumericLabelCell<double, double>
    {
        #region Constructors

        public DoubleLabelCell(ISubscribableValueOutput<double> labelOutput,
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
                // Null when the output has no value, otherwise the double held by the output's
                // value.
                return SubscribableValueOutput.Value == null ? (double?)null : SubscribableValueOutput.Value.Value;
            }
        }

        #endregion
    }
}
