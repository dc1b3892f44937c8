/*
 * Trading cell that shows a button. Its caption and both enabled states come from the latest
 * ButtonCellData value held by the base class. The displayed text and the copied text are both
 * that value's Text.
 */
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;
using QUAREVIA.Monitor.Model.Data;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    internal sealed class ButtonCell : TradingControlCell<ButtonCellData>, IButtonCell
    {
        #region --  Construction  ---

        #region -- Internal --

        public ButtonCell(IPortfolioMonitorColumn column,
            IPortfolioMonitorRow row, IValueOutput<ButtonCellData> valueOutput,
            ICellComparisonManager cellComparisonManager)
            : base(column, row, valueOutput, cellComparisonManager)
        {
        }

        #endregion -- Internal --

        #endregion --  Construction  ---

        #region -- Methods Definition --

        #region -- Public Instance --

        /// <summary>
        /// Both enabled flags read the latest value, so they change only when a new ButtonCellData
        /// arrives.
        /// </summary>
        public bool IsEnabled
        {
            get { return LastValue.IsEnabled; }
        }

        public bool IsEnabledForTrading
        {
            get { return LastValue.IsEnabledForTrading; }
        }

        #endregion // -- Public Instance --

        // Interface implementation
        public ToolTipData GetToolTipData()
        {
            // Returns tooltip data holding empty strings rather than null.
            return new ToolTipData(string.Empty, string.Empty);
        }

        #region -- Protected Instance --

        protected override void UpdateText()
        {
            Text = LastValue.Text;
        }

        /// <summary>
        /// Copying gives the same caption the button displays.
        /// </summary>
        protected override void UpdateClipboardText()
        {
            ClipboardText = LastValue.Text;
        }

        #endregion // -- Protected Instance --

        #endregion // -- Methods Definition --
    }
}
