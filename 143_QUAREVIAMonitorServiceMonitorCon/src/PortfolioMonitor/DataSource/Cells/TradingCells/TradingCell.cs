/*
 * Generic value cell for subscribed trading data. Each update copies the output's current value
 * into LastOutputData, refreshes the cached display and clipboard text, and reports whether the
 * value differs from the previous one. The tooltip is always empty.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    internal class TradingCell<T> : ValueCell<T>
        where T : IComparable<T>, IEquatable<T>
    {
        public TradingCell(ISubscribableValueOutput<T> valueOutput, IPortfolioMonitorColumn column, IPortfolioMonitorRow row, ICellComparisonManager cellComparisonManager)
            : base(valueOutput, column, row, cellComparisonManager)
        {
        }

        protected override bool UpdateCellData()
        {
            return updateValue();
        }

        public override ToolTipData GetToolTipData()
        {
            return new ToolTipData(string.Empty, string.Empty);
        }

        #region Implementation

        private bool updateValue()
        {
            // An unsubscribed cell keeps its old data and reports no change.
            if (!IsSubscribed)
            {
                return false;
            }

            var tradingData = SubscribableValueOutput.Value;
            bool isDataChanged = isDifferentValue(tradingData);
            // LastOutputData is replaced, and both texts rebuilt, even when the new value equals
            // the old one; only the return value depends on the comparison.
            LastOutputData = tradingData;
            UpdateText();
            UpdateClipboardText();
            return isDataChanged;
        }

        private bool isDifferentValue(OutputData<T> tradingData)
        {
            // Uses the default comparer for OutputData<T>, so equality follows that type's Equals.
            // When LastOutputData is still null and the new output is not, they count as
            // different.
            return !EqualityComparer<OutputData<T>>.Default.Equals(LastOutputData, tradingData);
        }

        #endregion
    }
}
