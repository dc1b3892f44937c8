/*
 * Cell over fixed user-supplied text instead of a subscribed output: that text is its clipboard
 * text, cell value and tooltip, and it draws text only, with no shape or modification marker. Its
 * data never changes after construction, and ordering is handed to the cell comparison manager.
 */
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
	internal sealed class UserValueCell : CellBase, IPortfolioMonitorCell
	{
		public UserValueCell(IPortfolioMonitorColumn column, IPortfolioMonitorRow row, string userValueText, ICellComparisonManager cellComparisonManager)
			: base(column, row, cellComparisonManager)
		{
			Text = userValueText;
			// Text is assigned before Update so that Update already sees the user text.
			Update();
		}

		public bool ToDrawText
		{
			get { return true; }
		}

		public bool ToDrawShape
		{
			get { return false; }
		}

		public bool ToDrawModificationMarker
		{
			get { return false; }
		}

		public ToolTipData GetToolTipData()
		{
			// Null or empty text gives no tooltip at all.
			if (!string.IsNullOrEmpty(Text))
			{
				return new ToolTipData(Text, null);
			}
			return null;
		}

		public override string ClipboardText
		{
			get { return Text; }
		}

		public override object CellValue
		{
			get { return Text; }
		}

		public override int CompareTo(object other)
		{
			// A non-null other that is not a CellBase throws InvalidCastException on the cast.
			return CellComparisonManager.CompareCells(this, (CellBase) other);
		}

		protected override bool UpdateCellData()
		{
			// The text is fixed, so no update ever reports changed data.
			return false;
		}

		protected override void GetValueRequestState(out ValueRequestState valueRequestState, out bool hasData)
		{
			// Reports having data despite the NoData request state, because the text is present
			// from construction.
			valueRequestState = ValueRequestState.NoData;
			hasData = true;
		}
	}
}
