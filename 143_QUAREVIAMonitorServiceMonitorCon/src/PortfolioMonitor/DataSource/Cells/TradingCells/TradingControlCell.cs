/*
 * Base class for portfolio monitor cells fed by a plain IValueOutput. The constructor reads the
 * output's value once, and each UpdateCellData call reads it again; the value is stored, and the
 * cached text regenerated, only when it differs. These cells report a ready request state with
 * data and an OK cell state. They draw text but no shape or modification marker, and compare
 * through the shared comparison manager. Derived classes decide how the text and clipboard text
 * are built from LastValue.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    internal abstract class TradingControlCell<T> : CellBase
        where T : IComparable<T>, IEquatable<T>
    {
        public readonly IValueOutput<T> ValueOutput;

        protected TradingControlCell(IPortfolioMonitorColumn column, IPortfolioMonitorRow row,
            IValueOutput<T> valueOutput, ICellComparisonManager cellComparisonManager)
            : base(column, row, cellComparisonManager)
        {
            ValueOutput = QUAREVIAUtils.EnsureArgumentNotNull(valueOutput, "valueOutput");
            // updateValue may call the abstract UpdateText and UpdateClipboardText here, before
            // the derived constructor body runs, so those overrides see only state set by this
            // point, such as LastValue. If the first value equals default(T), nothing is stored
            // and the text stays unset.
            updateValue();
        }

        protected T LastValue
        {
            get; 
            private set;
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

        public override int CompareTo(object other)
        {
            // Casts other to CellBase, so an argument of any other type throws
            // InvalidCastException, while null is passed on to the manager.
            return CellComparisonManager.CompareCells<T>(this, (CellBase)other);
        }
        protected override bool UpdateCellData()
        {
            return updateValue();
        }

        #region Implementation

        protected override void GetValueRequestState(out ValueRequestState valueRequestState, out bool hasData)
        {
            // These cells report their data as ready and present at all times.
            valueRequestState = ValueRequestState.Ready;
            hasData = true;
        }


        public override MonitorCellState OriginalCellState
        {
            get
            {
                // A new OK state with empty strings is built on every access.
                return new MonitorCellState(MonitorCellStatus.OK, string.Empty, string.Empty, string.Empty);
            }
        }

        // Calling this method has a side effect - base string (Text field) is cached in memory to reduce amount of calculations done in View
        private bool updateValue()
        {
            var value = ValueOutput.Value;
            if (isDifferentValue(value))
            {
                LastValue = value;
                UpdateText();
                UpdateClipboardText();
                return true;
            }
            return false;
        }

        private bool isDifferentValue(T value)
        {
            // Default comparer of T, which uses IEquatable<T>.Equals; two nulls count as equal.
            return !EqualityComparer<T>.Default.Equals(LastValue, value);
        }
        #endregion
        protected abstract void UpdateText();
        protected abstract void UpdateClipboardText();
    }
}
