/*
 * Holds the shared state and update cycle for a portfolio monitor cell tied to a column and a row.
 * Callers drive a cell through Subscribe, Update and Unsubscribe. Update first recomputes the cell
 * status from the row's symbol resolution and the subclass's request state, then asks the subclass
 * to refresh its data, and merges both change flags into IsDirty. Subclasses supply their data
 * through GetValueRequestState and UpdateCellData and set the business colors. Visualization
 * colors, heatmap and histogram values pass through UpdateField, so only real changes mark the
 * cell dirty.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using QUAREVIA.Framework.Core.Utility;

    using QUAREVIA.Monitor.Domain.Data;
    using QUAREVIA.Monitor.Service.MonitorControllerContract;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
    using QUAREVIA.Monitor.Service.Resources;

    using Market.Domain.Data;

    using Resource = Resources.Resource;

    #endregion

    /// <summary>
    /// Base implementation of a monitor cell.
    /// </summary>
    internal abstract class CellBase : IComparable, ISubscribable, IDisposable
    {
        /// <summary>
        /// Returned by ClipboardText whenever the cell state carries no data.
        /// </summary>
        internal const string LARGE_NA_TEXT = "N/A";

        #region Private Fields

        /// <summary>
        /// Set to IndicatorData.Empty when the column/row constructor without indicator data is
        /// used.
        /// </summary>
        private readonly IndicatorData                       _indicatorData;

        #endregion

        #region Protected Fields

        /// <summary>
        /// Column and Row stay null for cells built with the comparison-manager-only constructor,
        /// which is why the subscribe logging and getCellStatus test them for null.
        /// </summary>
        protected internal readonly IPortfolioMonitorColumn Column;
        protected internal readonly IPortfolioMonitorRow    Row;

        #endregion

        #region Private Fields

        private string               _text                            = String.Empty;
        /// <summary>
        /// Raw clipboard value set by subclasses; ClipboardText returns it only when the cell state
        /// has data.
        /// </summary>
        private string               _clipboardText                   = String.Empty;
        /// <summary>
        /// Color.Empty means no visualization override is active; the values come from
        /// SetVisualizationColors.
        /// </summary>
        private Color                _visualizationBackgroundColor    = Color.Empty;
        private Color                _visualizationTextColor          = Color.Empty;
        private bool                 _isSubscribed;
        private double?              _heatmapValue;
        private double?              _histogramValue;
        /// <summary>
        /// Starts as DataNotRequested and is replaced on each Update; only its Status is compared
        /// to decide whether the state changed.
        /// </summary>
        private MonitorCellState     _cellState;
        /// <summary>
        /// Changes are accumulated with |= in this class, so only the IsDirty setter can reset the
        /// flag.
        /// </summary>
        private bool                 _isDirty;

        #endregion

        #region Protected Fields

        /// <summary>
        /// Colors the subclass derives from its own data, for example ConditionCell's condition
        /// color.
        /// </summary>
        protected Color BusinessBackgroundColor   = Color.Empty;
        protected Color BusinessTextColor         = Color.Empty;

        #endregion

        /// <summary>
        /// Leaves Column, Row and the indicator data unset, sets the initial DataNotRequested state
        /// and clears trade status highlighting.
        /// </summary>
        protected CellBase(ICellComparisonManager cellComparisonManager)
        {
            CellComparisonManager         = cellComparisonManager.EnsureArgumentNotNull("cellComparisonManager");
            this._cellState = MonitorUtils.GetMonitorCellState(MonitorCellStatus.DataNotRequested);
            this.IsTradeStatusHighlighted = false;
        }

        /// <summary>
        /// Passes IndicatorData.Empty so this path never leaves the indicator data unset.
        /// </summary>
        protected CellBase(IPortfolioMonitorColumn column, IPortfolioMonitorRow row, ICellComparisonManager cellComparisonManager)
            : this(column, row, IndicatorData.Empty, cellComparisonManager)
        {
        }

        /// <summary>
        /// Chains to the comparison-manager constructor first, so the initial state is set before
        /// column and row are checked; a null column or row is rejected.
        /// </summary>
        protected CellBase(IPortfolioMonitorColumn column, IPortfolioMonitorRow row, IndicatorData indicatorData, ICellComparisonManager cellComparisonManager)
            : this(cellComparisonManager)
        {
            Column         = column.EnsureArgumentNotNull("column");
            Row            = row.EnsureArgumentNotNull("row");
            this._indicatorData  = indicatorData;
        }

        public abstract int CompareTo(object other);

        #region IMonitorCell interface

        public Color BackgroundColor
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // The business background wins over the visualization background, so a condition
                // cell filled with its condition color keeps that fill even when a visualization
                // color is set.
                return !this.BusinessBackgroundColor.IsEmpty
                           ? this.BusinessBackgroundColor
                           : this._visualizationBackgroundColor;
            }
        }

        public Color TextColor
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Unlike BackgroundColor, the visualization text color takes priority here; the
                // business text color is used only when no visualization color is set.
                return !_visualizationTextColor.IsEmpty ? _visualizationTextColor : this.BusinessTextColor;
            }
        }

        public bool ToFillBackground
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // True when either background source is non-empty.
                return !BackgroundColor.IsEmpty;
            }
        }

        public string Text
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _text;
            }

            [System.Diagnostics.DebuggerStepThrough]
            protected set
            {
                _text = value;
            }
        }

        public virtual string ClipboardText
        {
            get
            {
                // The result depends on the state. An Available cell yields an empty string, and a
                // state without data yields N/A. Only a state with data yields the stored text.
                // For example, an EmptyCell in an enabled column reports Available and so copies
                // nothing.
                return _cellState.Status == MonitorCellStatus.Available
                           ? String.Empty
                           : !_cellState.HasData
                                 ? LARGE_NA_TEXT
                                 : _clipboardText;
            }
            set
            {
                _clipboardText = value;
            }
        }

        public bool IsDirty
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _isDirty;
            }

            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                _isDirty = value;
            }
        }

        public virtual bool IsEmpty
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return false;
            }
        }

        public virtual bool IsTradeStatusHighlighted { get; protected set; }

        public MonitorCellState CellState
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _cellState;
            }
        }

        /// <summary>
        /// Same value as CellState here; it is virtual so subclasses can report a different
        /// underlying state.
        /// </summary>
        public virtual MonitorCellState OriginalCellState
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _cellState;
            }
        }

        public virtual bool ToDrawAsterisk
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns no image by default; ConditionCell overrides both overloads to draw its shape.
        /// </summary>
        public virtual Image GetShape(Rectangle bounds, HorizontalAlignment alignment)
        {
            return null;
        }

        public virtual Image GetShape(Rectangle bounds, HorizontalAlignment alignment, Color shapeColor)
        {
            return null;
        }

        #endregion

        #region ISubscribable interface

        public object Identity
        {
            get
            {
                // Uses the cell object itself as its subscription identity.
                return this;
            }
        }

        public bool IsSubscribed
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this._isSubscribed; }
        }

        /// <summary>
        /// Overrides call this first, so the subscribed flag is set before their own data
        /// subscription starts.
        /// </summary>
        public virtual void Subscribe()
        {
            this.subscribe(true);
        }

        public void Unsubscribe()
        {
            // Update runs after the data is dropped, so the cell state and dirty flag reflect the
            // unsubscribed data; Dispose unsubscribes without this Update.
            UnsubscribeFromData();
            this.Update();
        }

        #endregion

        public virtual bool ToDrawHistogram
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Histogram drawing depends only on whether a histogram value has been set.
                return HistogramValue.HasValue;
            }
        }

        public double? HistogramValue
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _histogramValue;
            }

            protected set
            {
                // UpdateField returns true only for a different value, so setting the same
                // histogram value leaves IsDirty unchanged; HeatmapValue works the same way.
                IsDirty |= UpdateField(ref this._histogramValue, value);
            }
        }

        public double? HeatmapValue
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _heatmapValue;
            }

            protected set
            {
                IsDirty |= UpdateField(ref this._heatmapValue, value);
            }
        }

        /// <summary>
        /// Only releases the data subscription; no Update follows, so the state and dirty flag keep
        /// their previous values.
        /// </summary>
        public virtual void Dispose()
        {
            this.UnsubscribeFromData();
        }

        public IndicatorData IndicatorData
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this._indicatorData;
            }
        }

        public virtual bool IsCellDataInRequest
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Delegates to the state object that MonitorUtils built for the current status.
                return this.CellState.IsCellDataInRequest;
            }
        }

        public virtual object CellValue
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return null;
            }
        }

        public virtual void SetModificationMarker(bool cellModified)
        {
        }

        public void Update()
        {
            // The non-short-circuit | makes UpdateCellData run even when the state already
            // changed. The state is refreshed first, so subclasses read the new CellState. Because
            // the result is OR-ed in, a cell that was already dirty stays dirty.
            this._isDirty |= this.updateCellState() | this.UpdateCellData();
        }

        public override string ToString()
        {
            return this._text ?? string.Empty;
        }

        protected ICellComparisonManager CellComparisonManager { get; private set; }

        /// <summary>
        /// Each color is compared on its own, so changing only one of them still marks the cell
        /// dirty.
        /// </summary>
        protected void SetVisualizationColors(Color foreColor, Color backColor)
        {
            IsDirty |= UpdateField(ref this._visualizationTextColor, foreColor);
            IsDirty |= UpdateField(ref this._visualizationBackgroundColor, backColor);
        }

        /// <summary>
        /// Default for cells without a data source: reports Unsubscribed with no data, which
        /// GetCellStatus maps to DataNotRequested.
        /// </summary>
        protected virtual void GetValueRequestState(out ValueRequestState valueRequestState, out bool hasData)
        {
            valueRequestState = ValueRequestState.Unsubscribed;
            hasData = false;
        }

        /// <summary>
        /// Reached from getCellStatus only when the row's symbol resolve state is not one of those
        /// handled there.
        /// </summary>
        protected virtual MonitorCellStatus GetMonitorCellStatus()
        {
            bool hasData;
            ValueRequestState valueRequestState;
            this.GetValueRequestState(out valueRequestState, out hasData);
            var cellStatus = GetCellStatus(valueRequestState, hasData);
            return cellStatus;
        }

        /// <summary>
        /// Returns true when the displayed data changed; Update calls it after refreshing the
        /// state.
        /// </summary>
        protected abstract bool UpdateCellData();

        protected virtual void UnsubscribeFromData()
        {
            this.subscribe(false);
        }

        /// <summary>
        /// Compares with Equals and writes only on a change, returning whether it wrote. For
        /// example, a field of 1.5 and a new value of 1.5 returns false and leaves the field
        /// untouched. Every caller in these files passes a struct or a nullable struct.
        /// </summary>
        protected static bool UpdateField<T>(ref T field, T newValue)
        {
            if (field.Equals(newValue))
            {
                return false;
            }

            field = newValue;
            return true;
        }

        public static MonitorCellStatus GetCellStatus(ValueRequestState valueRequestState, bool hasData)
        {
            // hasData matters only for Complete, where it selects HasData or NoData; any request
            // state not listed counts as a request still in progress.
            switch (valueRequestState)
            {
                case ValueRequestState.InError:
                    return MonitorCellStatus.DataRequestFailed;
                case ValueRequestState.FailedAccessDenied:
                    return MonitorCellStatus.NotEnabled;
                case ValueRequestState.Complete:
                    return hasData ? MonitorCellStatus.HasData : MonitorCellStatus.NoData;
                case ValueRequestState.Unsubscribed:
                    return MonitorCellStatus.DataNotRequested;
                default:
                    return MonitorCellStatus.DataRequestInProgress;
            }
        }

        private void subscribe(bool toSubscribe)
        {
            // Repeated calls with the same flag return early, so a double subscribe or unsubscribe
            // changes and logs nothing. Only the flag is kept here; derived overrides handle the
            // actual data subscription.
            if (this._isSubscribed == toSubscribe)
            {
                return;
            }

            this._isSubscribed = toSubscribe;

            // Captions and the symbol name are looked up only when debug logging is on.
            if (Log.IsDebugEnabled)
            {
                var subscribeStatus = toSubscribe ? "Subscribe" : "Unsubscribe";
                var secondarycaption = string.Empty;
                var primarycaption = string.Empty;
                if (Column != null)
                {
                    primarycaption = Column.GetCaption(true);
                    var indicatorColumn = Column as IPortfolioMonitorIndicatorColumn;
                    if (indicatorColumn != null)
                    {
                        secondarycaption = indicatorColumn.GetIndicatorCaption(true);
                    }
                }

                var symbolName = string.Empty;
                if (Row != null)
                {
                    // A row with an empty unresolvable symbol specification is logged under the
                    // blank comment row caption instead of a symbol.
                    symbolName = Row.SymbolSpecification.IsEmptyUnresolvableSpecification() ? 
                                    Resource.BlankCommentRowCaption : 
                                    Row.SymbolSpecification.DisplaySymbol;
                }

                Log.Debug("[CellBase.{0}] Symbol:{1}, Primary caption:{2}, Secondary caption:{3}.", subscribeStatus, symbolName, primarycaption, secondarycaption);
            }
        }

        private bool updateCellState()
        {
            var oldState = _cellState;
            this._cellState = MonitorUtils.GetMonitorCellState(this.getCellStatus());
            // Reports a change only when the status differs; other differences in the new state
            // object do not count.
            return oldState.Status != CellState.Status;
        }

        private MonitorCellStatus getCellStatus()
        {
            // A missing row decides the status without consulting the subclass.
            if (this.Row == null)
            {
                return MonitorCellStatus.DataNotRequested;
            }

            // Symbol resolution takes precedence over the data request. For example, a row that is
            // still resolving shows ContractResolutionInProgress even if the cell's data request
            // is complete. Only resolve states not listed fall through to GetMonitorCellStatus.
            switch (Row.SymbolSpecification.ResolveState)
            {
                case ResolveState.NotStarted:
                    return MonitorCellStatus.DataNotRequested;
                case ResolveState.Unresolvable:
                    return MonitorCellStatus.None;
                case ResolveState.InProgress:
                    return MonitorCellStatus.ContractResolutionInProgress;
                case ResolveState.Unresolved:
                    return MonitorCellStatus.ContractUnavailable;
            }

            return this.GetMonitorCellStatus();
        }
    }
}
