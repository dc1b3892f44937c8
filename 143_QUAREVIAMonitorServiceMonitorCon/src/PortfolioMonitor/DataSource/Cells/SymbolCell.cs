/*
 * Represents the symbol column's cell in a portfolio monitor row. It shows a symbol string fixed
 * at construction, tints the background for synthetic strategy rows, and builds a tooltip from the
 * row's symbol resolve state. The constructor works in a set order: it sets the text, applies the
 * synthetic color, then derives a per-cell visual parameters context from the row's context.
 * UpdateCellData tracks the row's price display hint from one call to the next. The value request
 * state always reports fetched data, so the cell never waits for a value.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    internal sealed class SymbolCell : CellBase, IPortfolioMonitorCell, IVisualParametersContextProvider
    {
        private readonly IOrderGraphics _orderGraphics;
        /// <summary>
        /// Symbol captured at construction; it becomes the initial Text and is the source of
        /// ClipboardText, which reads this field rather than Text.
        /// </summary>
        private readonly string _displaySymbol;
        /// <summary>
        /// Hint seen on the previous UpdateCellData call, compared with the row's current hint to
        /// detect a change in trade change type or aggressive side.
        /// </summary>
        private ComponentsContract.PriceDisplayHintProvider.PriceDisplayHint _lastPriceDisplayHint;

        #region --  Construction  ---

        #region -- Public --

        /// <summary>
        /// When the passed context is not null it is used as is and its Id is overwritten (see
        /// initializeContext), so the caller's object is changed.
        /// </summary>
        public SymbolCell(IOrderGraphics orderGraphics,
            IPortfolioMonitorColumn column, IPortfolioMonitorRow row, string displaySymbol, int displayIndex,
            ICellComparisonManager cellComparisonManager, VisualParametersContext context)
            : base(column, row, cellComparisonManager)
        {
            _orderGraphics = orderGraphics;
            _displaySymbol = displaySymbol;
            DisplayIndex = displayIndex;

            Text = _displaySymbol;
            // Runs after Text is set and before the context is built; it reads Row, so the row
            // must already be available from the base constructor.
            UpdateSyntheticStrategyColor();
            initializeContext(context);
        }

        /// <summary>
        /// Overload without a context: a fresh visual parameters context is created when the row
        /// has one.
        /// </summary>
        public SymbolCell(IOrderGraphics orderGraphics, IPortfolioMonitorColumn column, IPortfolioMonitorRow row,
            string displaySymbol, int displayIndex, ICellComparisonManager cellComparisonManager)
            : this(orderGraphics, column, row, displaySymbol, displayIndex, cellComparisonManager, null)
        {
        }

        #endregion -- Public --

        #endregion --  Construction  ---

        #region ISymbolCell Members

        public int DisplayIndex { get; set; }

        /// <summary>
        /// Only synthetic strategy rows get a business background color, looked up by the full
        /// symbol; other rows keep their background and the dirty flag is left untouched.
        /// </summary>
        public void UpdateSyntheticStrategyColor()
        {
            if (!Row.SymbolSpecification.IsSyntheticStrategy)
            {
                return;
            }

            BusinessBackgroundColor = _orderGraphics.GetSyntheticStrategyColor(Row.SymbolSpecification.FullSymbol);
            // Flags the cell so the new background is picked up.
            IsDirty = true;
        }

        #endregion

        #region IPortfolioMonitorCell Members

        // Interface implementation
        public bool ToDrawText
        {
            [DebuggerStepThrough]
            get { return true; }
        }

        // Interface implementation
        public bool ToDrawShape
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        // Interface implementation
        public bool ToDrawModificationMarker
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        /// <summary>
        /// Chooses the tooltip text from the symbol's resolve state; a null or empty result yields
        /// no tooltip at all rather than an empty one.
        /// </summary>
        public ToolTipData GetToolTipData()
        {
            string toolTipText = null;
            switch (Row.SymbolSpecification.ResolveState)
            {
                case ResolveState.InProgress:
                    toolTipText = string.Format(QUAREVIA.Monitor.Service.Resources.PortfolioMonitor.SymbolResolveInProcessTemplate,
                        Row.SymbolSpecification.Description);
                    break;
                case ResolveState.Unresolved:
                    toolTipText = string.Format(QUAREVIA.Monitor.Service.Resources.PortfolioMonitor.SymbolUnresolvedTemplate,
                        Row.SymbolSpecification.Description);
                    break;
                case ResolveState.Resolved:
                    // Resolved symbols prefer the description and fall back to the row's display
                    // symbol, e.g. an empty description shows the display symbol instead.
                    toolTipText = string.IsNullOrEmpty(Row.SymbolSpecification.Description)
                        ? Row.SymbolSpecification.DisplaySymbol
                        : Row.SymbolSpecification.Description;
                    break;
                case ResolveState.NotStarted:
                case ResolveState.Unresolvable:
                    toolTipText = Row.SymbolSpecification.DisplaySymbol;
                    break;
                default:
                    // For any other state Verify reports it; if Verify returns, the text stays
                    // null and the method returns null.
                    QUAREVIAUtils.Verify(false, "Incorrect resolve state: {0}", Row.SymbolSpecification.ResolveState);
                    break;
            }

            return string.IsNullOrEmpty(toolTipText) ? null : new ToolTipData(toolTipText, null);
        }

        #endregion

        #region IVisualParametersContext Members

        IMonitorVisualParametersContext IVisualParametersContextProvider.Context
        {
            [DebuggerStepThrough]
            get { return Context; }
        }

        #endregion

        #region -- Properties Definition --

        #region -- Internal --

        // Interface implementation
        internal VisualParametersContext Context { get; private set; }

        #endregion -- Internal --

        #region -- Public --

        // Interface implementation
        public override object CellValue { get { return Text; } }

        // Interface implementaion
        public override string ClipboardText { get { return _displaySymbol; } }

        #endregion -- Public --

        #endregion -- Properties Definition --

        #region -- Methods Definition --

        #region -- Public Instance --

        // Interface implementation
        public override int CompareTo(object other)
        {
            // Ordering is delegated to the shared comparison manager; other must be a CellBase or
            // the cast throws InvalidCastException.
            return CellComparisonManager.CompareCells(this, (CellBase)other);
        }

        #endregion -- Public Instance --

        #region -- Protected Instance --

        /// <summary>
        /// Returns true only when the trade change type or aggressive trade side differs from the
        /// previous call, then stores the current hint so the next call compares against it; a
        /// change in other hint fields alone returns false.
        /// </summary>
        protected override bool UpdateCellData()
        {
            var isPriceTransferred =
                _lastPriceDisplayHint.TradeChangeType != Row.PriceDisplayHint.TradeChangeType ||
                _lastPriceDisplayHint.AggressiveTradeSide != Row.PriceDisplayHint.AggressiveTradeSide;
            _lastPriceDisplayHint = Row.PriceDisplayHint;

            return isPriceTransferred;
        }

        /// <summary>
        /// The symbol text exists from construction, so the state is always fetched with data.
        /// </summary>
        protected override void GetValueRequestState(out ValueRequestState valueRequestState, out bool hasData)
        {
            valueRequestState = ValueRequestState.Fetched;
            hasData = true;
        }

        #endregion -- Protected Instance --

        #region -- Private --

        /// <summary>
        /// Derives the cell's context from the row's; if the row has no VisualParametersContext the
        /// cell gets no context either.
        /// </summary>
        private void initializeContext(VisualParametersContext context)
        {
            if (!(Row.Context is VisualParametersContext rowContext))
            {
                Context = null;
                return;
            }

            // The cell id is the row context id followed by the column's unique name, e.g. row id
            // R1 and column Last give R1Last.
            var cellId = rowContext.Id + Column.UniqueName;
            if (context == null)
            {
                // The default parameters build the basic formatting group from the bitwise
                // complement of BusinessBackground, i.e. every flag bit except that one.
                var visualParameters = new VisualParameters
                {
                    BasicFormatting = new BasicFormattingGroup(~BasicFormattingGroupParameters.BusinessBackground)
                };

                Context = new VisualParametersContext(visualParameters, cellId);
            }
            else
            {
                Context = context;
                // The supplied context object is modified in place so its id matches this cell.
                Context.Id = cellId;
            }

            // Both captions get the prefix "Cell: " before the row's captions, whether the context
            // was supplied or newly created.
            Context.ShortCaption = $"Cell: {rowContext.ShortCaption}";
            Context.LongCaption = $"Cell: {rowContext.LongCaption}";
        }

        #endregion -- Private --

        #endregion -- Methods Definition --
    }
}
