/*
 * Shows a subscribed output's value as cell text and re-renders it when either the value or the
 * row's price display hint changes in a way the column cares about. UpdateCellData reads the
 * output, compares it with the last accepted value and hint, and on a difference stores both and
 * refreshes the text and clipboard text. The tooltip shows the column caption, the current text
 * and the cell state under the row's display symbol.
 */
using System;
using System.Drawing;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Service.ComponentsContract;
using QUAREVIA.Monitor.Service.Components;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;
using PriceDisplayHintProvider = QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    internal class LabelCell<T> : ValueCell<T>
        where T : IComparable<T>, IEquatable<T>
    {
        /// <summary>
        /// The row hint captured at the last accepted update; it is compared with the row's current
        /// hint to detect display-only changes.
        /// </summary>
        private PriceDisplayHintProvider.PriceDisplayHint _lastPriceDisplayHint;

        public LabelCell(ISubscribableValueOutput<T> labelOutput,
            IPortfolioMonitorColumn column,
            IPortfolioMonitorRow row,
            ICellComparisonManager cellComparisonManager) : base(labelOutput, column, row, cellComparisonManager)
        {
        }

        public override ToolTipData GetToolTipData()
        {
            // No colour and no shape drawer: a label cell has only the caption and text to show.
            var toolTipBodyData = new ToolTipBodyData(
                Column.GetCaption(true),
                Text,
                Color.Empty,
                null,
                CellState);

            return new ToolTipData(
                Row.SymbolSpecification.DisplaySymbol,
                string.Empty,
                toolTipBodyData);
        }

        protected override bool UpdateCellData()
        {
            return updateValue();
        }

        private bool updateValue()
        {
            // An unsubscribed cell reports no change and leaves its stored value and hint
            // untouched.
            if (!IsSubscribed)
            {
                return false;
            }

            OutputData<T> outputData = SubscribableValueOutput.Value;

            // The value and hint are stored before UpdateText and UpdateClipboardText run, so both
            // texts are built from the new state.
            if (isDifferentValue(outputData, Row.PriceDisplayHint))
            {
                LastOutputData = outputData;
                _lastPriceDisplayHint = Row.PriceDisplayHint;

                UpdateText();
                UpdateClipboardText();

                return true;
            }

            return false;
        }

        private bool isDifferentValue(OutputData<T> outputData, PriceDisplayHintProvider.PriceDisplayHint rowPriceDisplayHint)
        {
            // A first non-null value counts as a change. When both old and new are null, only the
            // display options decide.
            if ((null != LastOutputData && !LastOutputData.Equals(outputData)) ||
                (null == LastOutputData && null != outputData))
            {
                return true;
            }

            return areDisplayOptionsChanged(rowPriceDisplayHint);
        }

        private bool areDisplayOptionsChanged(PriceDisplayHintProvider.PriceDisplayHint rowPriceDisplayHint)
        {
            bool areDisplayOptionsChanged = false;

            // The column must be a label column; any other column type makes this cast throw.
            var labelColumn = (IPortfolioMonitorLabelColumn) Column;
            // An option counts only when the column supports it. For example, if fast market is
            // unsupported, IsFastMarket going from false to true with an unchanged value reports
            // no change.
            areDisplayOptionsChanged |= checkDisplayOptionChanging(
                labelColumn.IsFastMarketSupported, _lastPriceDisplayHint.IsFastMarket, 
                rowPriceDisplayHint.IsFastMarket);
            // A move from NewHigh to NewLow trips both this check and the next one when both are
            // supported.
            areDisplayOptionsChanged |= checkDisplayOptionChanging(
                labelColumn.IsNewHighSupported, _lastPriceDisplayHint.TickRange == TickRange.NewHigh, 
                rowPriceDisplayHint.TickRange == TickRange.NewHigh);
            areDisplayOptionsChanged |= checkDisplayOptionChanging(
                labelColumn.IsNewLowSupported, _lastPriceDisplayHint.TickRange == TickRange.NewLow,
                rowPriceDisplayHint.TickRange == TickRange.NewLow);
            // A change of net change type always counts, with no support flag.
            areDisplayOptionsChanged |= _lastPriceDisplayHint.NetChangeType != rowPriceDisplayHint.NetChangeType;

            return areDisplayOptionsChanged;
        }
        
        private static bool checkDisplayOptionChanging(bool isSupported, bool previousValue,
            bool currentValue)
        {
            return isSupported && previousValue != currentValue;
        }
    }
}
