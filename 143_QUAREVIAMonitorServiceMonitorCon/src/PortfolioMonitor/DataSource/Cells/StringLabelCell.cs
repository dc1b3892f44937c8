/*
 * Label cell over a string output that changes only matching: the value used for matching is the
 * cell's Text.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
	internal sealed class StringLabelCell : LabelCell<string>
	{
		public StringLabelCell(ISubscribableValueOutput<string> labelOutput,
		                       IPortfolioMonitorColumn column,
		                       IPortfolioMonitorRow row,
		                       ICellComparisonManager cellComparisonManager)
			: base(labelOutput, column, row, cellComparisonManager)
		{

		}

		public override object MatchableValue
		{
			// Matching goes by Text rather than by the output's raw value.
			get { return Text; }
		}
	}
}
