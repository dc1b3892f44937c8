/*
 * Label cell over a decimal output whose numeric value is the decimal itself, with no conversion,
 * since the source and value types are both decimal.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
	internal sealed class DecimalLabelCell : NumericLabelCell<decimal, decimal>
	{
		public DecimalLabelCell(ISubscribableValueOutput<decimal> labelOutput,
		                        IPortfolioMonitorColumn column,
		                        IPortfolioMonitorRow row,
		                        ICellComparisonManager cellComparisonManager)
			: base(labelOutput, column, row, cellComparisonManager)
		{

		}

		public override System.Nullable<decimal> Value
		{
			// Null when the output holds no value object; otherwise the inner decimal is returned
			// unchanged.
			get { return SubscribableValueOutput.Value?.Value; }
		}
	}
}
