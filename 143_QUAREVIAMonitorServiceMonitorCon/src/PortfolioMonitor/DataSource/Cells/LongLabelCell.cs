/*
 * Label cell over a long output whose numeric value is exposed as a double.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
	internal sealed class LongLabelCell : NumericLabelCell<long, double>
	{
		public LongLabelCell(ISubscribableValueOutput<long> labelOutput,
		                     IPortfolioMonitorColumn column,
		                     IPortfolioMonitorRow row,
		                     ICellComparisonManager cellComparisonManager)
			: base(labelOutput, column, row, cellComparisonManager)
		{

		}

		public override double? Value
		{
			get
			{
				long? value = SubscribableValueOutput.Value?.Value;
				// Null stays null; otherwise the long widens to double, e.g. 42 becomes 42.0, and
				// magnitudes above 2^53 can round.
				return value == null ? null : new double?(value.Value);
			}
		}
	}
}
