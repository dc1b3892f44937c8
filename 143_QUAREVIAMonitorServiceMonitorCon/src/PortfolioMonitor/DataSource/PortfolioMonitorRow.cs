/*
 * Represents one symbol line of the portfolio monitor, either a top-level row at distance 0 or a
 * child row whose distance is its position under the parent plus one. The row holds a visual
 * parameters context whose key and captions carry that distance. It also holds a price display
 * hint subscription that is renewed whenever the symbol specification changes, and order-type
 * suppression ranges read lazily from the trading controller. UpdateData compares those ranges
 * with the values it saw last and sets IsDirty, which the constructor starts as true. Dispose
 * releases the hint subscription.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Logic;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.Resources;
using System.Collections.ObjectModel;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    internal sealed class PortfolioMonitorRow : IPortfolioMonitorRow
    {
        private readonly VisualParametersContext _context;
        private readonly IPriceDisplayHintProvider _priceDisplayHintProvider;
        private readonly ITradingController _tradingController;
        /// <summary>
        /// Last suppression ranges seen by UpdateData, kept so a change between calls can be
        /// detected.
        /// </summary>
        private int? _stopsSuppressedByLimitsRangeOnBuySide;
        private int? _stopsSuppressedByLimitsRangeOnSellSide;
        private readonly List<IPortfolioMonitorRow> _childRows;
        private IOrderTypeSuppressionDistanceOutput _suppressionDistanceOutput;
        private IObserver<PriceDisplayHint> _priceDisplayHintObserver;
        private readonly IEnablementProvider _enablementProvider;

        /// <summary>
        /// Copies the parent's symbol, providers and collapsed state and passes distance + 1 down.
        /// The row is not put into the parent's ChildRows here, so until AddChildRow runs, IndexOf
        /// finds no entry and GetDistance returns 0.
        /// </summary>
        public PortfolioMonitorRow(PortfolioMonitorRow parentRow, int distance)
            : this(
                parentRow.SymbolId,
                parentRow.SymbolSpecification,
                parentRow._priceDisplayHintProvider,
                parentRow._enablementProvider,
                parentRow._tradingController,
                parentRow.IsCollapsed,
                distance + 1)
        {
            ParentRow = parentRow;
        }

        public PortfolioMonitorRow(SymbolId symbolId,
            SymbolSpecification symbolSpecification,
            IPriceDisplayHintProvider priceDisplayHintProvider,
            IEnablementProvider enablementProvider,
            ITradingController tradingController,
            bool isCollapsed)
            : this(
                symbolId,
                symbolSpecification,
                priceDisplayHintProvider,
                enablementProvider,
                tradingController,
                isCollapsed,
                0)
        {
        }

        private PortfolioMonitorRow(SymbolId symbolId,
            SymbolSpecification symbolSpecification,
            IPriceDisplayHintProvider priceDisplayHintProvider,
            IEnablementProvider enablementProvider,
            ITradingController tradingController,
            bool isCollapsed,
            int distance)
        {
            SymbolId = symbolId.EnsureArgumentNotNull("symbolId");
            _priceDisplayHintProvider = priceDisplayHintProvider.EnsureArgumentNotNull("priceDisplayHintProvider");
            _enablementProvider = enablementProvider.EnsureArgumentNotNull("enablementProvider");
            _tradingController = tradingController.EnsureArgumentNotNull("tradingController");
            _childRows = new List<IPortfolioMonitorRow>();
            var visualParameters = new VisualParameters { BasicFormatting = new BasicFormattingGroup(BasicFormattingGroupParameters.All) };
            // The context key joins the symbol text and the distance, so rows for one symbol at
            // distances 0 and 2 get keys ending in 0 and 2.
            _context = new VisualParametersContext(visualParameters, symbolId.ToString() + distance, null);
            UpdateSymbolSpecification(symbolSpecification);
            // UpdateSymbolSpecification already set the captions from GetDistance, which is 0 here
            // because ParentRow is not yet assigned. This call overwrites them with the passed
            // distance, so it must come after.
            updateContextCaptions(distance);

            IsCollapsed = isCollapsed;
            // Takes the current ranges as the baseline for the first UpdateData; before the
            // trading controller starts, both are null.
            _stopsSuppressedByLimitsRangeOnBuySide = OrderTypeSuppressionRangeOnBuySide;
            _stopsSuppressedByLimitsRangeOnSellSide = OrderTypeSuppressionRangeOnSellSide;
            // Starts dirty so the row is drawn at least once, whatever UpdateData later finds.
            IsDirty = true;
        }

        public SymbolId SymbolId { get; private set; }

        public SymbolSpecification SymbolSpecification { get; private set; }

        public PriceDisplayHint PriceDisplayHint
        {
            get 
            {
                // After Dispose the observer is null and the hint falls back to Empty.
                if (null == _priceDisplayHintObserver)
                    return PriceDisplayHint.Empty;
                return _priceDisplayHintObserver.GetLast(); 
            }
        }

        public bool IsOrderTypeSuppressionRangeOnBuySide
        {
            get
            {
                // The lifted comparison of int with int? is false when the range is null; with
                // distance 2 and a range of 2 it is true.
                var distance = GetDistance();
                int? range = OrderTypeSuppressionRangeOnBuySide;
                return distance == range;
            }
        }

        public bool IsOrderTypeSuppressionRangeOnSellSide
        {
            get
            {
                var distance = GetDistance();
                int? range = OrderTypeSuppressionRangeOnSellSide;
                return distance == range;
            }
        }

        public int? OrderTypeSuppressionRangeOnSellSide
        {
            get
            {
                IOrderTypeSuppressionDistanceOutput suppressionDistanceOutput = getSuppressionDistanceOutput();
                return null == suppressionDistanceOutput
                    ? null
                    : suppressionDistanceOutput.StopsSuppressedByLimitsRangeOnSellSide;
            }
        }

        public int? OrderTypeSuppressionRangeOnBuySide
        {
            get
            {
                IOrderTypeSuppressionDistanceOutput suppressionDistanceOutput = getSuppressionDistanceOutput();
                return null == suppressionDistanceOutput
                    ? null
                    : suppressionDistanceOutput.StopsSuppressedByLimitsRangeOnBuySide;
            }
        }

        public bool IsDirty { get; set; }

        public bool IsCollapsed { get; internal set; }

        public IPortfolioMonitorRow ParentRow { get; private set; }

        public ReadOnlyCollection<IPortfolioMonitorRow> ChildRows
        {
            get
            {
                return _childRows.AsReadOnly();
            }
        }

        public bool IsExchangeDetailedDomEnabled
        {
            get
            {
                return _enablementProvider.IsExchangeDetailedDomEnabled(SymbolSpecification.ExchangeId);
            }
        }

        IMonitorVisualParametersContext IVisualParametersContextProvider.Context
        {
            get
            {
                return _context;
            }
        }

        /// <summary>
        /// Nulling the observer makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (null != _priceDisplayHintObserver)
            {
                _priceDisplayHintObserver.Release();
                _priceDisplayHintObserver = null;
            }
        }

        /// <summary>
        /// Sets the back link and appends the row, so the new child's distance becomes its index
        /// plus one, for example 3 for the third child.
        /// </summary>
        public void AddChildRow(PortfolioMonitorRow row)
        {
            row.ParentRow = this;
            _childRows.Add(row);
        }

        /// <summary>
        /// Removing a child shifts later siblings down: with children A, B, C at distances 1, 2, 3,
        /// removing A leaves B at 1 and C at 2.
        /// </summary>
        public void RemoveChildRow(PortfolioMonitorRow row)
        {
            _childRows.Remove(row);
            row.ParentRow = null;
        }

        /// <summary>
        /// The distance is worked out on each call from the parent's child list, not stored.
        /// </summary>
        public int GetDistance()
        {
            return  null == ParentRow
                ? 0
                : ParentRow.ChildRows.IndexOf(this) + 1;
        }

        public void UpdateSymbolSpecification(SymbolSpecification symbolSpecification)
        {
            SymbolSpecification = symbolSpecification.EnsureArgumentNotNull("symbolSpecification");

            // The old subscription is released before it is replaced, so it is not kept alive.
            if (_priceDisplayHintObserver != null)
                _priceDisplayHintObserver.Release();

            // Only a resolved specification is subscribed to the hint provider. Otherwise a
            // constant observer supplies Empty, so the getter needs no separate unresolved case.
            _priceDisplayHintObserver = symbolSpecification.ResolveState == ResolveState.Resolved
                ? _priceDisplayHintProvider.Subscribe(symbolSpecification) 
                : new ConstantObserver<PriceDisplayHint>(PriceDisplayHint.Empty);


            int distance = GetDistance();
            updateContextCaptions(distance);
        }

        public void UpdateData()
        {
            // Before the trading controller starts, the method leaves IsDirty and the stored
            // ranges untouched.
            if (!_tradingController.IsStarted) return;
            var buySideRange = OrderTypeSuppressionRangeOnBuySide;
            var sellSideRange = OrderTypeSuppressionRangeOnSellSide;
            // IsDirty is overwritten, not accumulated. A call where neither range changed clears
            // it even if it was true, while a buy range moving from null to 3 sets it.
            IsDirty =
                buySideRange != _stopsSuppressedByLimitsRangeOnBuySide
                || sellSideRange != _stopsSuppressedByLimitsRangeOnSellSide;

            _stopsSuppressedByLimitsRangeOnBuySide = buySideRange;
            _stopsSuppressedByLimitsRangeOnSellSide = sellSideRange;
        }

        private IOrderTypeSuppressionDistanceOutput getSuppressionDistanceOutput()
        {
            // The output is fetched once, after the controller has started, and then cached; until
            // then it stays null and both range properties return null.
            if (_tradingController.IsStarted && null == _suppressionDistanceOutput)
                _suppressionDistanceOutput = _tradingController.GetOrderTypeSuppressionDistanceOutput(SymbolId);

            return _suppressionDistanceOutput;
        }

        private void updateContextCaptions(int distance)
        {
            var suffix = string.Empty;
            // Distance 2 gives the suffix " | 2"; a top-level row gets none.
            if (distance > 0)
                suffix = string.Format(" | {0}", distance);

            var newLongCaption = SymbolSpecification.Description;
            var newShortCaption = SymbolSpecification.DisplaySymbol;

            // An empty unresolvable specification shows the blank comment row caption in place of
            // its description and symbol, still followed by the suffix.
            if (SymbolSpecification.IsEmptyUnresolvableSpecification())
            {
                newLongCaption = Resource.BlankCommentRowCaption;
                newShortCaption = Resource.BlankCommentRowCaption;
            }

            _context.LongCaption = newLongCaption + suffix;
            _context.ShortCaption = newShortCaption + suffix;
        }
    }
}
