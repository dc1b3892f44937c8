/*
 * Generic base for cells that display one subscribable output value of type T. Subscribe sets the
 * base flag and then subscribes the output, and the request state and has-data flag come from the
 * output only while subscribed. Subclasses store the latest output snapshot in LastOutputData.
 * UpdateText builds the displayed formatted text from it and UpdateClipboardText the plain text.
 * Unsubscribing clears the snapshot and both texts before the base drops the subscribed flag.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    #region Using Directives

    using System;
    using System.Drawing;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Market.Domain.Data;
    using QUAREVIA.Market.Domain.Data.Output;
    using QUAREVIA.Monitor.Service.MonitorControllerContract;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;
    using QUAREVIA.Monitor.Service.Resources;

    #endregion

    internal abstract class ValueCell<T> : CellBase, IPortfolioMonitorCell, IVisualParametersCell
        where T : IComparable<T>, IEquatable<T>
    {
        private readonly ISubscribableValueOutput<T> _subscribableValueOutput;
        /// <summary>
        /// Null until a subclass stores data and reset to null on unsubscribe; the text and value
        /// getters treat null as no value.
        /// </summary>
        private OutputData<T> _lastOutputData;

        protected ValueCell(ISubscribableValueOutput<T> subscribableValueOutput,
                            IPortfolioMonitorColumn column,
                            IPortfolioMonitorRow row,
                            ICellComparisonManager cellComparisonManager) :
            base(column, row, cellComparisonManager)
        {
            _subscribableValueOutput = subscribableValueOutput.EnsureArgumentNotNull("subscribableValueOutput");
        }

        #region IPortfolioMonitorCell Members

        public virtual object MatchableValue
        {
            get
            {
                // Defaults to CellValue, so without data it is default(T).
                return this.CellValue;
            }
        }

        void IVisualParametersCell.SetVisualizationColors(Color foreColor, Color backColor)
        {
            // Explicit interface entry that routes colors into CellBase, where only real changes
            // mark the cell dirty.
            this.SetVisualizationColors(foreColor, backColor);
        }

        #endregion

        public ISubscribableValueOutput<T> SubscribableValueOutput
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _subscribableValueOutput;
            }
        }

        protected OutputData<T> LastOutputData
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _lastOutputData;
            }

            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                _lastOutputData = value;
            }
        }

        protected virtual void UpdateText()
        {
            Text = this.getFormattedLastValue();
        }

        protected virtual void UpdateClipboardText()
        {
            this.ClipboardText = this.getPlainTextLastValue();
        }

        public abstract ToolTipData GetToolTipData();

        public virtual bool ToDrawText
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return true;
            }
        }

        public bool ToDrawShape
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return false;
            }
        }

        public bool ToDrawModificationMarker
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return false;
            }
        }

        public override object CellValue
        {
            get
            {
                // Returns default(T) without data, for example 0 for int, so a missing value and a
                // real default value give the same CellValue.
                return _lastOutputData != null ? _lastOutputData.Value : default(T);
            }
        }

        public override string ClipboardText
        {
            get
            {
                // Refreshes the stored clipboard text from the last output data on every read.
                // CellBase then applies its state rules: empty when Available, N/A without data.
                this.UpdateClipboardText();
                return base.ClipboardText;
            }
        }

        public override int CompareTo(object other)
        {
            return this.CellComparisonManager.CompareCells<T>(this, (CellBase)other);
        }

        public override void Subscribe()
        {
            try
            {
                // The base flag is set before the output subscribes; a MonitorModelException from
                // either call is logged and not rethrown.
                base.Subscribe();
                this._subscribableValueOutput.Subscribe();
            }
            catch (Model.Data.MonitorModelException e)
            {
                Log.Error(e, "[ValueCell.Subscribe] Cannot subscribe for output.");
            }
        }

        protected override void UnsubscribeFromData()
        {
            this._subscribableValueOutput.Unsubscribe();
            // The snapshot is cleared before the texts are refreshed, so Text and the clipboard
            // text become empty; the base flag is cleared last.
            this._lastOutputData = null;
            this.UpdateText();
            this.UpdateClipboardText();
            base.UnsubscribeFromData();
        }

        protected override void GetValueRequestState(out ValueRequestState valueRequestState, out bool hasData)
        {
            // While unsubscribed, the output's own state is ignored and Unsubscribed is reported,
            // which maps to DataNotRequested.
            valueRequestState = this.IsSubscribed ? _subscribableValueOutput.State : ValueRequestState.Unsubscribed;
            hasData = this.cellHasValue();
        }

        private bool cellHasValue()
        {
            if (!this.IsSubscribed)
            {
                return false;
            }
            return this._subscribableValueOutput.Value != null;
        }

        private string getFormattedLastValue()
        {
            if (this._lastOutputData == null)
            {
                return string.Empty;
            }

            return this._lastOutputData.FormattedValue;
        }

        private string getPlainTextLastValue()
        {
            if (this._lastOutputData == null)
            {
                return string.Empty;
            }

            // The plain text uses the value's ToString, unlike the formatted text shown in the
            // cell.
            return this._lastOutputData.Value.ToString();
        }
    }
}
