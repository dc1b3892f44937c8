namespace QUAREVIA.Monitor.Model.TradingSupervisor.TradingControlManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ensure = global::QUAREVIA.Framework.Core.Utility.QUAREVIAUtils;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Market.Domain.Data;
    using QUAREVIA.Market.Service.ColumnManagerContract.Column;
    using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
    using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
    using QUAREVIA.Monitor.Domain.Data;
    using QUAREVIA.Monitor.Domain.Data.CellsData;
    using QUAREVIA.Monitor.Domain.Data.Identifiers;
    using QUAREVIA.Monitor.Model.Data;
    using QUAREVIA.Monitor.Model.SymbolSupervisor;
    using QUAREVIA.Monitor.Model.TradingSupervisor.OrderSizeManager;
    using QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager;
    using QUAREVIA.Monitor.Model.TradingSupervisorContract;
    using OrderSide = QUAREVIA.Market.Domain.Data.OrderSide;
    using OrderSpeculationType = QUAREVIA.Monitor.Domain.Data.OrderSpeculationType;

    /// <summary>
    /// Trading control manager.
    /// </summary>
    internal sealed class TradingControlManager : TradingManagerBase<IValueOutput>, ITradingControlManager
    {
        /// <summary>
        /// Written right after the base class data by Serialize; Deserialize accepts only version 0
        /// and otherwise fails through Ensure.Verify, so a format change needs a new value here and
        /// a matching deserializeVersionN branch.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;
        /// <summary>
        /// Shown on the RFQ button only when isButtonAvailable returns true for the symbol;
        /// otherwise the caption is an empty string.
        /// </summary>
        private const string RFQ_BUTTON_CAPTION = "RFQ";

        /// <summary>
        /// Trading enablements holder.
        /// </summary>
        private readonly ITradingEnablementsHolder _tradingEnablementsHolder;

        /// <summary>
        /// Symbol supervisor.
        /// </summary>
        private readonly ISymbolSupervisor _symbolSupervisor;

        /// <summary>
        /// Dom depth manager.
        /// </summary>
        private readonly IDomDepthManager _domDepthManager;

        /// <summary>
        /// Order size manager.
        /// </summary>
        private IOrderSizeManager _orderSizeManager;

        /// <summary>
        /// Trading preferences provider.
        /// </summary>
        private ITradingPreferencesProvider _tradingPreferencesProvider;

        /// <summary>
        /// Order graphics instance.
        /// </summary>
        private readonly IOrderGraphics _orderGraphics;

        /// <summary>
        /// OrdPosTrk utility.
        /// </summary>
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;

        /// <summary>
        /// List for storing symbol ids which are ready for trading.
        /// </summary>
        private readonly List<SymbolId> _readyForTradingSymbolIds = new List<SymbolId>();

        /// <summary>
        /// Button name mode.
        /// </summary>
        private ButtonNameMode _buttonNameMode;

        /// <summary>
        /// Specific button name mode.
        /// </summary>
        private SpecificButtonNameMode _specificButtonNameMode;

        /// <summary>
        /// Mapping from SymbolId to limit order caption.
        /// </summary>
        private readonly Dictionary<SymbolId, string> _limitOrderCaptions = new Dictionary<SymbolId, string>();

        /// <summary>
        /// Mapping from SymbolId to sweep limit order caption.
        /// </summary>
        private readonly Dictionary<SymbolId, string> _sweepLimitOrderCaptions = new Dictionary<SymbolId, string>();

        /// <summary>
        /// Mapping from SymbolId to stop order caption.
        /// </summary>
        private readonly Dictionary<SymbolId, string> _stopOrderCaptions = new Dictionary<SymbolId, string>();

        /// <summary>
        /// Instrument enablement notifications received.
        /// </summary>
        private bool _instrumentEnablementNotificationsReceived;

        /// <summary>
        /// Price calculator manager.
        /// </summary>
        private readonly IPriceCalculatorManager _priceCalculatorManager;

        /// <summary>
        /// Order type suppression distance manager.
        /// </summary>
        private IOrderTypeSuppressionDistanceManager _orderTypeSuppressionDistanceManager;

        /// <summary>
        /// Order speculation type manager.
        /// </summary>
        private IOrderSpeculationTypeManager _orderSpeculationTypeManager;

        /// <summary>
        /// Order size and position formatter.
        /// </summary>
        private readonly IOrderSizeAndPositionFormatter _orderSizeAndPositionFormatter;

        /// <summary>
        /// Initializes a new instance of the <see cref="TradingControlManager"/> class.
        /// </summary>
        /// <param name="tradingEnablementsHolder">Trading enablements holder.</param>
        /// <param name="symbolSupervisor">Symbol supervisor.</param>
        /// <param name="domDepthManager">Dom depth manager.</param>
        /// <param name="orderSizeManager">Order size manager.</param>
        /// <param name="tradingPreferencesProvider">Trading preferences provider.</param>
        /// <param name="orderGraphics">Order graphics.</param>
        /// <param name="ordPosTrkUtility">Ord pos trk utility.</param>
        /// <param name="priceCalculatorManager">Price calculator manager.</param>
        /// <param name="orderTypeSuppressionDistanceManager">Order type suppression distance manager.</param>
        /// <param name="orderSpeculationTypeManager">Order speculation type manager.</param>
        /// <param name="orderSizeAndPositionFormatter">Order size and position formatter.</param>
        private TradingControlManager(
            ITradingEnablementsHolder tradingEnablementsHolder,
            ISymbolSupervisor symbolSupervisor,
            IDomDepthManager domDepthManager,
            IOrderSizeManager orderSizeManager,
            ITradingPreferencesProvider tradingPreferencesProvider,
            IOrderGraphics orderGraphics,
            IOrdPosTrkUtility ordPosTrkUtility,
            IPriceCalculatorManager priceCalculatorManager,
            IOrderTypeSuppressionDistanceManager orderTypeSuppressionDistanceManager,
            IOrderSpeculationTypeManager orderSpeculationTypeManager,
            IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter)
            : base(tradingEnablementsHolder, symbolSupervisor)
        {
            // The base constructor has already run with the first two arguments by the time these
            // checks execute; every dependency is stored only after it passes the null check.
            this._tradingEnablementsHolder = Ensure.EnsureArgumentNotNull(tradingEnablementsHolder, "tradingEnablementsHolder");
            this._symbolSupervisor = Ensure.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
            this._domDepthManager = Ensure.EnsureArgumentNotNull(domDepthManager, "domDepthManager");
            // This field and the three other manager fields below that are not readonly are nulled
            // by Dispose after their handlers are detached, which makes a repeated Dispose skip
            // them.
            this._orderSizeManager = Ensure.EnsureArgumentNotNull(orderSizeManager, "orderSizeManager");
            this._tradingPreferencesProvider = Ensure.EnsureArgumentNotNull(tradingPreferencesProvider, "tradingPreferencesProvider");
            this._orderGraphics = Ensure.EnsureArgumentNotNull(orderGraphics, "orderGraphics");
            this._ordPosTrkUtility = Ensure.EnsureArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");
            this._priceCalculatorManager = Ensure.EnsureArgumentNotNull(priceCalculatorManager, "priceCalculatorManager");
            this._orderTypeSuppressionDistanceManager = Ensure.EnsureArgumentNotNull(orderTypeSuppressionDistanceManager, "orderTypeSuppressionDistanceManager");
            this._orderSpeculationTypeManager = Ensure.EnsureArgumentNotNull(orderSpeculationTypeManager, "orderSpeculationTypeManager");
            this._orderSizeAndPositionFormatter = Ensure.EnsureArgumentNotNull(orderSizeAndPositionFormatter, "orderSizeAndPositionFormatter");
        }

        /// <summary>
        /// Creates TradingControlManager instance.
        /// </summary>
        /// <param name="tradingEnablementsHolder">Trading enablements holder.</param>
        /// <param name="symbolSupervisor">Symbol supervisor.</param>
        /// <param name="domDepthManager">Dom depth manager.</param>
        /// <param name="orderSizeManager">Order size manager.</param>
        /// <param name="tradingPreferencesProvider">Trading preferences provider.</param>
        /// <param name="orderGraphics">Order graphics.</param>
        /// <param name="ordPosTrkUtility">Ord pos trk utility.</param>
        /// <param name="priceCalculatorManager">Price calculator manager.</param>
        /// <param name="orderTypeSuppressionDistanceManager">Order type suppression distance manager.</param>
        /// <param name="orderSpeculationTypeManager">Order speculation type manager.</param>
        /// <param name="orderSizeAndPositionFormatter">Order size and position formatter.</param>
        /// <returns>Returns its result.</returns>
        public static TradingControlManager Create(
            ITradingEnablementsHolder tradingEnablementsHolder,
            ISymbolSupervisor symbolSupervisor,
            IDomDepthManager domDepthManager,
            IOrderSizeManager orderSizeManager,
            ITradingPreferencesProvider tradingPreferencesProvider,
            IOrderGraphics orderGraphics,
            IOrdPosTrkUtility ordPosTrkUtility,
            IPriceCalculatorManager priceCalculatorManager,
            IOrderTypeSuppressionDistanceManager orderTypeSuppressionDistanceManager,
            IOrderSpeculationTypeManager orderSpeculationTypeManager,
            IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter)
        {
            // The constructor is private, so this factory is the only way to get an instance, and
            // every instance it returns is already subscribed to the six manager events below.
            // Dispose detaches exactly these six handlers.
            var tradingControlManager = new TradingControlManager(
                tradingEnablementsHolder,
                symbolSupervisor,
                domDepthManager,
                orderSizeManager,
                tradingPreferencesProvider,
                orderGraphics,
                ordPosTrkUtility,
                priceCalculatorManager,
                orderTypeSuppressionDistanceManager,
                orderSpeculationTypeManager,
                orderSizeAndPositionFormatter);

            // Manual size changes update the spin outputs and the buy or sell buttons whose
            // enabled state depends on a nonzero size.
            orderSizeManager.OrderSizeChanged += tradingControlManager.onOrderSizeManagerOrderSizeChanged;
            // Receiving contract root settings refreshes the buttons of every symbol, including
            // the one with a specific button name mode.
            orderSpeculationTypeManager.ContractRootSettingsReceived += tradingControlManager.onContractRootSettingsReceived;
            // Speculation type changes and fill effect changes share one handler, and that handler
            // ignores which symbol changed and refreshes every symbol's buttons.
            orderSpeculationTypeManager.OrderSpeculationTypeChanged += tradingControlManager.onContractRootSettingsChanged;
            orderSpeculationTypeManager.OrderFillEffectChanged += tradingControlManager.onContractRootSettingsChanged;
            // A preferences change invalidates every cached caption before all buttons are
            // rebuilt.
            tradingPreferencesProvider.TradingPreferencesChanged += tradingControlManager.onTradingPreferencesChanged;
            // A suppression distance change affects only the symbol that has a specific button
            // name mode, if one is set.
            orderTypeSuppressionDistanceManager.SuppressionDistanceChanged += tradingControlManager.onSuppressionDistanceChanged;

            // The instance is returned with no outputs yet; outputs appear through AddNewOutputs,
            // SynchronizeOutputsCount or Deserialize.
            return tradingControlManager;
        }

        /// <summary>
        /// Synchronizes outputs count with DOM depth.
        /// </summary>
        /// <param name="symbolId">Symbol ID.</param>
        /// <returns>None.</returns>
        public void SynchronizeOutputsCount(SymbolId symbolId)
        {
            // The DOM depth is used as the highest row index, not as a row count: depth 5 means
            // rows 0 through 5, which is six outputs.
            int maxOutputIndex = this._domDepthManager.GetDomDepth(symbolId);

            // Every trading entity of this symbol is brought in line with the depth, whichever
            // entity type it is.
            foreach (var outputsPair in this.TradingOutputsMap)
            {
                // Pairs that belong to other symbols are skipped; this loop never touches their
                // outputs.
                if (!outputsPair.Key.First.Equals(symbolId))
                {
                    continue;
                }

                var outputs = outputsPair.Value;
                // Rows are assumed to be numbered 0 to Count-1, so Count-1 is the highest row
                // index currently held.
                int outputsMaxOutputIndex = outputs.Count - 1;
                // Example: the depth drops from 5 to 3 with six rows held, so maxOutputIndex is 3,
                // outputsMaxOutputIndex is 5, and rows 4 and 5 are removed.
                if (maxOutputIndex < outputsMaxOutputIndex)
                {
                    for (var outputIndex = maxOutputIndex + 1; outputIndex <= outputsMaxOutputIndex; ++outputIndex)
                    {
                        // Only the inner row dictionary is changed here; the outer map being
                        // enumerated stays as it is.
                        outputs.Remove(outputIndex);
                    }
                }
                else if (maxOutputIndex > outputsMaxOutputIndex)
                {
                    // For entity types that have a single row, createMissedOutputs caps the
                    // highest index at 0, so this branch adds nothing for them even when the depth
                    // grows.
                    TradingEntityId tradingEntityId = outputsPair.Key.Second;
                    // Rows that already exist are kept; only the missing indexes up to the new
                    // depth are created.
                    this.createMissedOutputs(symbolId, tradingEntityId);
                }
            }
        }

        /// <summary>
        /// Event should be raised when model data changed.
        /// </summary>
        public event EventHandler<EventArgs> ModelDataChanged;

        /// <summary>
        /// Button name mode.
        /// </summary>
        public ButtonNameMode ButtonNameMode
        {
            get
            {
                return this._buttonNameMode;
            }

            set
            {
                // Setting the same mode again does nothing, so no buttons are rebuilt and no event
                // is raised.
                if (this._buttonNameMode.Equals(value))
                {
                    return;
                }

                // Caption caches are not cleared here because they are keyed by symbol and order
                // type, not by mode; the refresh looks up the order type again under the new mode.
                this._buttonNameMode = value;
                // The symbol with a specific override is excluded because getCurrentButtonNameMode
                // gives that symbol its own mode, whatever the global mode is.
                this.updateAllButtonsCellOutputs(toExcludeSpecific: true);
            }
        }
    
        /// <summary>
        /// Specific button name mode.
        /// </summary>
        public SpecificButtonNameMode SpecificButtonNameMode
        {
            get
            {
                return this._specificButtonNameMode;
            }

            set
            {
                // Uses the override type's Equals, so assigning an equal override is a no-op.
                if (object.Equals(this._specificButtonNameMode, value))
                {
                    return;
                }

                // Works out the old and new affected symbols so that every symbol whose effective
                // mode may change is refreshed at most once.
                SymbolId newSpecificButtonNameModeSymbolId = null;
                SymbolId oldSpecificButtonNameModeSymbolId = this._specificButtonNameMode != null ? this._specificButtonNameMode.SymbolId : null;
                // When the override is cleared, the symbol that had it still has to be refreshed
                // because it falls back to the global mode, so that symbol becomes the new
                // affected symbol.
                if (value == null && this._specificButtonNameMode != null)
                {
                    newSpecificButtonNameModeSymbolId = this._specificButtonNameMode.SymbolId;
                }
                else if (value != null)
                {
                    newSpecificButtonNameModeSymbolId = value.SymbolId;
                }

                // The field must be assigned before the refreshes below, because they read the
                // effective mode through getCurrentButtonNameMode.
                this._specificButtonNameMode = value;
                // Example: the override moves from symbol A to symbol B, so A is refreshed under
                // the global mode and B under its new mode. If A only changes mode, or the
                // override is cleared, old and new are equal and only the second refresh runs.
                if (oldSpecificButtonNameModeSymbolId != null && !oldSpecificButtonNameModeSymbolId.Equals(newSpecificButtonNameModeSymbolId))
                {
                    // Each of these two calls may raise ModelDataChanged on its own, so one
                    // assignment can raise up to two events.
                    this.updateButtonsCellOutputs(oldSpecificButtonNameModeSymbolId, raiseDataLayoutChangedEventNeeded: true);
                }

                if (newSpecificButtonNameModeSymbolId != null)
                {
                    this.updateButtonsCellOutputs(newSpecificButtonNameModeSymbolId, raiseDataLayoutChangedEventNeeded: true);
                }
            }
        }

        /// <summary>
        /// Uses the symbol's effective button name mode: the override if it targets this symbol,
        /// otherwise the global mode. A mode outside the ten known values throws
        /// MonitorModelException.
        /// </summary>
        public bool IsOrderTypeInverted(SymbolId symbolId)
        {
            return isOrderTypeInverted(this.getCurrentButtonNameMode(symbolId));
        }

        /// <summary>
        /// Gets default order type for manual order
        /// </summary>
        /// <param name="symbolId">Symbol id.</param>
        /// <param name="distance">Price distance for which we need to create order.</param>
        /// <param name="priceType">Price type for which we need to create order.</param>
        /// <param name="orderSide">Trade order side.</param>
        /// <returns>Default order type fot manual order.</returns>
        public DefaultOrderType GetDefaultOrderTypeForOrderPlacementByDragDrop(SymbolId symbolId, int distance, PriceType priceType, OrderSide orderSide)
        {
            // Works out Limit or Stop for an order dropped at a row distance on a price column. It
            // starts from a default chosen by side and column, then refines it with fit mode,
            // suppression distances or the OrdPosTrk utility when enough data is present.
            try
            {
                // An NA price type is rejected up front; the rest of the method relies on Ask or
                // Bid.
                Ensure.VerifyArgument(priceType != PriceType.NA, "Invalid price type.");

                var isOrderTypeInverted = this.IsOrderTypeInverted(symbolId);

                var isAskPriceType = priceType == PriceType.Ask;
                var isBuySide = orderSide == OrderSide.Buy;

                // A symbol that is disabled for trading gets a fixed answer that ignores side and
                // column: Limit, or Stop under an inverted mode.
                if (!this._tradingEnablementsHolder.IsSymbolEnabled(symbolId))
                {
                    return isOrderTypeInverted ? DefaultOrderType.Stop : DefaultOrderType.Limit;
                }
                
                DefaultOrderType defaultOrderType; 

                // Base default: a buy on the ask column or a sell on the bid column gives Stop,
                // and the other two combinations give Limit; inversion swaps both. Example: Buy on
                // Ask with a plain mode gives Stop, and with an inverted mode gives Limit.
                if (isBuySide == isAskPriceType)
                {
                    defaultOrderType = isOrderTypeInverted ? DefaultOrderType.Limit : DefaultOrderType.Stop;
                }
                else
                {
                    defaultOrderType = isOrderTypeInverted ? DefaultOrderType.Stop : DefaultOrderType.Limit;
                }

                // From here on, every missing input returns the base default computed above
                // instead of failing.
                var calculator = this._priceCalculatorManager.GetContractPriceCalculator(symbolId, priceType);
                if (calculator == null)
                {
                    return defaultOrderType;
                }

                // The calculator turns the row distance into a price; a null price means that row
                // has no price to place at.
                var price = calculator.GetLastPrice(distance);
                if (price == null)
                {
                    return defaultOrderType;
                }

                var symbolSpecification = this._symbolSupervisor.GetSymbolSpecification(symbolId);
                // In fit mode the order type depends only on price column and side, from the same
                // table as getFitInstrumentOrderType, and the button name inversion is not
                // applied.
                if (this._ordPosTrkUtility.IsFitModeRequired(symbolSpecification.FullSymbol, this._tradingEnablementsHolder.AccountId))
                {
                    // A custom price may belong to either side, so getRealPriceType checks which
                    // calculator holds it; if neither does, it returns NA, which the fit table
                    // maps to Limit.
                    var actualPriceType = !price.Value.IsCustom ? priceType : this.getRealPriceType(price.Value.PriceValue, priceType, symbolId);
                    return getFitInstrumentOrderType(actualPriceType, orderSide);
                }

                // The distance is measured with the calculator for the side the order trades
                // against (Ask for Buy, Bid for Sell), which can differ from the column the order
                // was dropped on.
                var priceDistance = this.getPriceDistance(price.Value.PriceValue, orderSide, symbolId);
                if (priceDistance == null)
                {
                    return defaultOrderType;
                }

                var markeData = calculator.MarketData;
                if (markeData == null)
                {
                    return defaultOrderType;
                }

                // With neither an ask nor a bid quote, the OrdPosTrk utility decides using last
                // trade and settlement, and inversion flips its answer. With either quote present,
                // the suppression range comparison in isLimitOrderType decides instead.
                var goOn = markeData.AskPrice == null && markeData.BidPrice == null;
                var isLimitOrder = goOn ?
                    (this._ordPosTrkUtility.IsLimitOrderAction(symbolSpecification.FullSymbol, this._tradingEnablementsHolder.AccountId, isBuySide, price.Value.PriceValue, markeData.LastTrade, markeData.Settlement, markeData.BidPrice, markeData.AskPrice)
                        != isOrderTypeInverted) :
                    this.isLimitOrderType(symbolId, isOrderTypeInverted, priceDistance.Value, priceType);

                // A null decision, such as a missing suppression output or range, falls back to
                // the base default.
                return isLimitOrder != null ? (isLimitOrder.Value ? DefaultOrderType.Limit : DefaultOrderType.Stop) : defaultOrderType;
            }
            catch (OrdPosTrkException x)
            {
                // Only OrdPosTrkException is wrapped; argument failures and other exceptions leave
                // the method unchanged.
                throw new InvalidOperationException("Error occurred during call GetDefaultOrderTypeForOrderPlacementByDragDrop.", x);
            }
        }

        /// <summary>
        /// Gets order side for given trading entity type and symbol (with respect to notion of inverting).
        /// Used in two places: for calculating order size and for order placement process.
        /// As result it's inverse for Buy and Sell buttons and auto sizes.
        /// Result is not inverse for manual sizes (placement via manual sizes).
        /// </summary>
        /// <param name="tradingEntityType">Trading entity type.</param>
        /// <returns>Order side the trading entity type corresponds to.</returns>
        public OrderSide GetOrderSide(TradingEntityType tradingEntityType, SymbolId symbolId, OrderSideMode orderSideMode)
        {
            // Two separate inversions apply: orderSideMode flips the side first, then the symbol's
            // button name mode flips it again.
            OrderSide orderSide;

            // Buy and sell cells, buttons, default-order buttons and market-order buttons share
            // one mapping; size entities and other buttons are not accepted.
            switch (tradingEntityType)
            {
                case TradingEntityType.BuyCell:
                case TradingEntityType.BuyButton:
                case TradingEntityType.BuyDefaultOrderButton:
                case TradingEntityType.BuyMarketOrderButton:
                    // Example: BuyButton with Plain gives Buy here, and the final line turns it
                    // into Sell if the symbol's mode is inverted. With Inverted and an inverted
                    // symbol, the two flips cancel and the result is Buy.
                    orderSide = isOrderTypeInverted(orderSideMode) ? OrderSide.Sell : OrderSide.Buy;
                    break;
                case TradingEntityType.SellCell:
                case TradingEntityType.SellButton:
                case TradingEntityType.SellDefaultOrderButton:
                case TradingEntityType.SellMarketOrderButton:
                    orderSide = isOrderTypeInverted(orderSideMode) ? OrderSide.Buy : OrderSide.Sell;
                    break;
                default:
                    // If Ensure.Verify lets execution continue, an unsupported type gives Buy with
                    // no inversion applied.
                    Ensure.Verify(false, "Incorrect trading entity type: {0}.", tradingEntityType);
                    return OrderSide.Buy;
            }

            // getOppositeOrderSide throws for any side other than Buy or Sell.
            return this.IsOrderTypeInverted(symbolId) ? getOppositeOrderSide(orderSide) : orderSide;
        }

        /// <summary>
        /// Checks whether boolean representation of order type is inverted.
        /// </summary>
        /// <param name="orderSideMode">Order side mode that needs to be checked.</param>
        /// <returns>True if mode is inverted; otherwise false.</returns>
        private static bool isOrderTypeInverted(OrderSideMode orderSideMode)
        {
            // Inverted maps to true and Plain to false; any other value reaches the failed
            // verification and gives true if execution continues.
            switch (orderSideMode)
            {
                case OrderSideMode.Inverted:
                    return true;
                case OrderSideMode.Plain:
                    return false;
            }

            Ensure.Verify(false, "Incorrect order side mode: {0}.", orderSideMode);
            return true;
        }

        /// <summary>
        /// Works out which quote side a custom price really lies on. The requested side is tried
        /// first, then the opposite side, and NA is returned when neither calculator places the
        /// price at a non-negative distance. Example: priceType Bid, a price found only on the Ask
        /// calculator, gives Ask.
        /// </summary>
        private PriceType getRealPriceType(double price, PriceType priceType, SymbolId symbolId)
        {
            var priceKey = PriceKey.GetMarketPrice(price);
            // Both lookups use a market PriceKey built from the raw price, so the same key is
            // tested against each side's calculator.
            if (isPriceInPriceType(this._priceCalculatorManager.GetContractPriceCalculator(symbolId, priceType), priceKey))
            {
                return priceType;
            }

            // Any type other than Ask is paired with Ask; callers pass only Ask or Bid here.
            var otherPriceType = priceType == PriceType.Ask ? PriceType.Bid : PriceType.Ask;
            if (isPriceInPriceType(this._priceCalculatorManager.GetContractPriceCalculator(symbolId, otherPriceType), priceKey))
            {
                return otherPriceType;
            }

            return PriceType.NA;
        }

        /// <summary>
        /// A price belongs to a side when that calculator returns a distance of zero or more; a
        /// null or negative distance means it does not.
        /// </summary>
        private static bool isPriceInPriceType(IContractCustomPriceCalculator calculator, PriceKey marketPriceKey)
        {
            var distance = calculator.GetDistance(marketPriceKey);
            return distance != null && distance.Value >= 0;
        }
        
        /// <summary>
        /// Sets whether symbol is ready for trading.
        /// When symbol is ready for trading all buttons for it will be enabled. 
        /// </summary>
        /// <param name="symbolId">Symbol id.</param>
        /// <param name="isReadyForTrading">Is ready for trading.</param>
        /// <returns>None.</returns>
        public void SetIsReadyForTrading(SymbolId symbolId, bool isReadyForTrading)
        {
            // The list behaves as a set: adding a present symbol or removing an absent one leaves
            // isChanged false, so repeated calls cause no refresh and no event.
            var isChanged = false;
            if (isReadyForTrading)
            {
                if (!this._readyForTradingSymbolIds.Contains(symbolId))
                {
                    this._readyForTradingSymbolIds.Add(symbolId);
                    isChanged = true;
                }
            }
            else
            {
                // List.Remove reports whether the symbol was present, which directly gives the
                // change flag.
                isChanged = this._readyForTradingSymbolIds.Remove(symbolId);
            }

            // canTrade reads this list only when the account ID is valid, so with an invalid
            // account the change shows in no button's enabled state.
            if (isChanged)
            {
                // Only the enabled state of this symbol's seven button types is refreshed;
                // captions and spins are not rebuilt.
                this.updateButtonEnabledState(symbolId);
                // Raised on every membership change, even when no button's enabled flag actually
                // flipped.
                this.raiseModelDataChangedEvent();
            }
        }

        /// <summary>
        /// Sets whether instrument enablement notifications has been received.
        /// InstrumentIsTradable = 'false' when no InstrumentEnablement was received. 
        /// Setting this switch to 'true' will temporary fix this value sending the new notification for each supervision.
        /// </summary>
        /// <param name="instrumentEnablementNotificationsReceived">Whether instrument enablement notifications has been received.</param>
        /// <returns>None.</returns>
        public void SetInstrumentEnablementNotificationsReceived(bool instrumentEnablementNotificationsReceived)
        {
            // The flag gates every check in canTrade, so until it is true no button is enabled for
            // trading.
            if (this._instrumentEnablementNotificationsReceived == instrumentEnablementNotificationsReceived)
            {
                return;
            }

            this._instrumentEnablementNotificationsReceived = instrumentEnablementNotificationsReceived;
            // Captions are cleared as well, so every caption is rebuilt under the new state, not
            // only the enabled flags.
            this.clearAllOrderTypeCaptions();
            // toExcludeSpecific is false, so the symbol with a specific mode is refreshed too.
            this.updateAllButtonsCellOutputs(toExcludeSpecific: false);
        }

        /// <summary>
        /// Determines whether it's possible to trade.
        /// </summary>
        /// <param name="symbolId">Symbol ID.</param>
        /// <param name="orderSide">Order side.</param>
        /// <param name="distance">Distance for which it's needed to check trading possibility.</param>
        /// <returns>True if it's possible to trade; otherwise false.</returns>
        public bool CanTrade(SymbolId symbolId, OrderSide orderSide, int distance)
        {
            // A side maps straight to the Buy or Sell button type; unlike GetOrderSide, no
            // inversion is applied to the side passed in.
            var tradingEntityType = orderSide == OrderSide.Buy ? TradingEntityType.BuyButton : TradingEntityType.SellButton;
            // First gate: enablement flags, readiness for a valid account, and a nonzero manual
            // size for the related size column.
            if (!this.canTrade(symbolId, tradingEntityType))
            {
                return false;
            }

            // Second gate: the order type the current mode gives for this row distance must yield
            // defined order parameters; a null order type or an Undefined result blocks trading.
            return isTradingEnabledForOrderParameters(this.getOrderParameters(symbolId, tradingEntityType, distance, orderSide));
        }

        /// <summary>
        /// Create place default order info.
        /// </summary>
        /// <param name="symbolId">Symbol id.</param>
        /// <param name="orderType">Order type.</param>
        /// <param name="priceType">Price type.</param>
        /// <param name="orderSide">Order side.</param>
        /// <param name="orderSize">Order size.</param>
        public PlaceDefaultOrderInfo CreatePlaceDefaultOrderInfo(SymbolId symbolId, DefaultOrderType orderType, PriceType priceType, OrderSide orderSide, decimal orderSize)
        {
            // Fit mode replaces the requested order type with the price-column-and-side table;
            // otherwise the caller's type is kept. Side, price type and size always pass through
            // unchanged.
            var symbolSpecification = this._symbolSupervisor.GetSymbolSpecification(symbolId);
            if (this._ordPosTrkUtility.IsFitModeRequired(symbolSpecification.FullSymbol, this._tradingEnablementsHolder.AccountId))
            {
                orderType = getFitInstrumentOrderType(priceType, orderSide);
            }

            return new PlaceDefaultOrderInfo(orderType, priceType, orderSide, orderSize);
        }

        /// <summary>
        /// Returns default order type for symbol that don't support limit/stop orders.
        /// </summary>
        /// <param name="priceType">Price type.</param>
        /// <param name="orderSide">Order side.</param>
        /// <returns>Default order type for a symbol that don't support limit/stop orders.</returns>
        private static DefaultOrderType getFitInstrumentOrderType(PriceType priceType, OrderSide orderSide)
        {
            // Table: Ask with Buy gives Stop, Ask with Sell gives Limit, Bid with Buy gives Limit,
            // Bid with Sell gives Stop, and NA gives Limit. This matches the non-inverted base
            // default in the drag-drop method, and other values throw MonitorModelException.
            DefaultOrderType orderType;
            switch (priceType)
            {
                case PriceType.Ask:
                    switch (orderSide)
                    {
                        case OrderSide.Buy:
                            orderType = DefaultOrderType.Stop;
                            break;
                        case OrderSide.Sell:
                            orderType = DefaultOrderType.Limit;
                            break;
                        default:
                            throw new MonitorModelException(string.Format("Not supported order side {0} is provide", orderSide));
                    }

                    break;
                case PriceType.Bid:
                    switch (orderSide)
                    {
                        case OrderSide.Buy:
                            orderType = DefaultOrderType.Limit;
                            break;
                        case OrderSide.Sell:
                            orderType = DefaultOrderType.Stop;
                            break;
                        default:
                            throw new MonitorModelException(string.Format("Not supported order side {0} is provide", orderSide));
                    }

                    break;
                case PriceType.NA:
                    // NA comes from getRealPriceType when a custom price fits neither side, and it
                    // is answered with Limit.
                    orderType = DefaultOrderType.Limit;
                    break;
                default:
                    throw new MonitorModelException(string.Format("Not supported price type {0} is provide", priceType));
            }

            return orderType;
        }

        /// <summary>
        /// Checks whether outputs are enabled.
        /// </summary>
        /// <returns>True if outputs are enabled; otherwise false.</returns>
        protected override bool AreTradingOutputsEnabled()
        {
            // The global trading flag is one condition in canTrade, isTradingPossible,
            // getOrderParameters and updateOrderSizeOutputs.
            return this._tradingEnablementsHolder.IsTradingEnabled;
        }

        /// <summary>
        /// Adds new outputs.
        /// </summary>
        /// <param name="symbolId">Symbol Id.</param>
        /// <param name="tradingEntityId">Trading entity Id.</param>
        protected override void AddNewOutputs(SymbolId symbolId, TradingEntityId tradingEntityId)
        {
            // Each row index that is missing gets an output: only row 0 for single-row entity
            // types, rows 0 through the DOM depth for Buy and Sell buttons.
            this.createMissedOutputs(symbolId, tradingEntityId);
        }

        /// <summary>
        /// Handler for trading connection status changed.
        /// </summary>
        public override void OnTradingConnectionStatusChanged()
        {
            // The caches are cleared before the base class handling, so any caption built
            // afterwards reflects the new connection state.
            this.clearAllOrderTypeCaptions();
            base.OnTradingConnectionStatusChanged();
        }

        /// <summary>
        /// Handler for trading account changed.
        /// </summary>
        public override void OnAccountChanged()
        {
            // Captions depend on the account through the order parameters, so they are cleared
            // before the base class handling.
            this.clearAllOrderTypeCaptions();
            base.OnAccountChanged();
        }

        public override void RemoveSymbol(SymbolId symbolId)
        {
            // The ready flag and cached captions are dropped as well, so a symbol added again
            // starts not ready and with fresh captions.
            base.RemoveSymbol(symbolId);
            this._readyForTradingSymbolIds.Remove(symbolId);
            this.clearOrderTypeCaptions(symbolId);
        }

        public override void Serialize(IBitWriter archive)
        {
            // Stream layout: base class data, then the version byte, then the spin section;
            // Deserialize reads in the same order.
            Ensure.VerifyArgumentNotNull(archive, "archive");
            Log.Debug("[TradingControlManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);

            base.Serialize(archive);
            archive.WriteByte(SERIALIZATION_VERSION);

            // Only manual size spin outputs are written; button outputs are derived from live
            // state and rebuilt on load.
            this.serializeRecentVersion(archive);

            Log.Debug("[TradingControlManager.Serialize] Finished.");
        }

        public override void Deserialize(IBitReader archive)
        {
            Ensure.VerifyArgumentNotNull(archive, "archive");
            // The base class data is read before the version byte, mirroring Serialize.
            base.Deserialize(archive);

            byte version = archive.ReadByte();
            Log.Info("[TradingControlManager.Deserialize] Started. Version: {0}.", version);

            // Version 0 is the only layout this code can read.
            if (version == 0)
            {
                this.deserializeVersion0(archive);
            }
            else
            {
                // After the failed verification, if execution continues, no spin data is loaded
                // but missing outputs are still created below.
                Ensure.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
            }

            // Creates outputs for every symbol and entity pair that the archive did not restore,
            // which means all button outputs and any spins for symbols added since.
            this.createMissedOutputs();

            Log.Info("[TradingControlManager.Deserialize] Finished.");
        }

        /// <summary>
        /// Disposes object.
        /// </summary>
        public void Dispose()
        {
            // Each of the six handlers attached in Create is detached once, and nulling the
            // reference turns a second Dispose into a no-op for it. Readonly dependencies and the
            // ready list are kept.
            if (this._orderSizeManager != null)
            {
                this._orderSizeManager.OrderSizeChanged -= this.onOrderSizeManagerOrderSizeChanged;
                this._orderSizeManager = null;
            }

            if (this._tradingPreferencesProvider != null)
            {
                this._tradingPreferencesProvider.TradingPreferencesChanged -= this.onTradingPreferencesChanged;
                this._tradingPreferencesProvider = null;
            }

            if (this._orderTypeSuppressionDistanceManager != null)
            {
                this._orderTypeSuppressionDistanceManager.SuppressionDistanceChanged -= this.onSuppressionDistanceChanged;
                this._orderTypeSuppressionDistanceManager = null;
            }

            if (this._orderSpeculationTypeManager != null)
            {
                this._orderSpeculationTypeManager.ContractRootSettingsReceived -= this.onContractRootSettingsReceived;
                this._orderSpeculationTypeManager.OrderSpeculationTypeChanged -= this.onContractRootSettingsChanged;
                this._orderSpeculationTypeManager.OrderFillEffectChanged -= this.onContractRootSettingsChanged;
                this._orderSpeculationTypeManager = null;
            }

            // Cached captions are dropped; outputs in TradingOutputsMap are left as they are.
            this.clearAllOrderTypeCaptions();
        }

        /// <summary>
        /// Checks whether boolean representation of order type is inverted.
        /// </summary>
        /// <param name="buttonNameMode">Button mode that needs to be checked.</param>
        /// <returns>True if inverted; otherwise false.</returns>
        private static bool isOrderTypeInverted(ButtonNameMode buttonNameMode)
        {
            // The ten known modes split into five plain and five inverted; any other value throws
            // MonitorModelException, which also reaches IsOrderTypeInverted and everything built
            // on it.
            switch (buttonNameMode)
            {
                case ButtonNameMode.NotInvertedCompleteName:
                case ButtonNameMode.NotInvertedAction:
                case ButtonNameMode.NotInvertedMarketAction:
                case ButtonNameMode.NotInvertedLimitStopAction:
                case ButtonNameMode.NotInvertedLimitStopMarketAction:
                    return false;
                case ButtonNameMode.InvertedCompleteName:
                case ButtonNameMode.InvertedAction:
                case ButtonNameMode.InvertedMarketAction:
                case ButtonNameMode.InvertedLimitStopAction:
                case ButtonNameMode.InvertedLimitStopMarketAction:
                    return true;
            }

            throw new MonitorModelException(string.Format("Not supported button mode {0}", buttonNameMode));
        }

        /// <summary>
        /// Maps a buy or sell entity to the manual size column whose size it trades with, swapped
        /// under an inverted mode. Example: BuyButton on an inverted symbol uses ManualSellSize.
        /// canTrade requires that size to be nonzero.
        /// </summary>
        private TradingEntityType getRelatedSizeColumn(TradingEntityType type, SymbolId symbolId)
        {
            switch (type)
            {
                case TradingEntityType.BuyCell:
                case TradingEntityType.BuyButton:
                case TradingEntityType.BuyDefaultOrderButton:
                case TradingEntityType.BuyMarketOrderButton:
                    return this.IsOrderTypeInverted(symbolId) ? TradingEntityType.ManualSellSize : TradingEntityType.ManualBuySize;
                case TradingEntityType.SellCell:
                case TradingEntityType.SellButton:
                case TradingEntityType.SellDefaultOrderButton:
                case TradingEntityType.SellMarketOrderButton:
                    return this.IsOrderTypeInverted(symbolId) ? TradingEntityType.ManualBuySize : TradingEntityType.ManualSellSize;
            }

            // Types without a size column, such as RFQ or speculation buttons, are not expected
            // here; canTrade returns before calling this for them.
            Ensure.Verify(false, "Unsupported trading entity type: {0}.", type);
            return TradingEntityType.NA;
        }

        /// <summary>
        /// Gets current button name mode from symbol.
        /// </summary>
        /// <param name="symbolId">Symbol ID.</param>
        /// <returns>Current button name mode.</returns>
        private ButtonNameMode getCurrentButtonNameMode(SymbolId symbolId)
        {
            // The specific override wins only for the one symbol it names; every other symbol uses
            // the global mode.
            return (this._specificButtonNameMode != null && symbolId.Equals(this._specificButtonNameMode.SymbolId)) ?
                this._specificButtonNameMode.ButtonNameMode :
                this._buttonNameMode;
        }

        /// <summary>
        /// Deserializes archive of version 0.
        /// </summary>
        /// <param name="archive">Source archive.</param>
        private void deserializeVersion0(IBitReader archive)
        {
            // Clears the whole map, including any button outputs from before, so only the restored
            // spins remain until Deserialize calls createMissedOutputs.
            this.TradingOutputsMap.Clear();
            // Format per pair: SymbolId, TradingEntityId, row count, then for each row its index
            // and SpinCellData, exactly as serializeRecentVersion writes it.
            int count = ArchiveUtils.ReadInt32(archive);
            for (int i = 0; i < count; i++)
            {
                // The identifiers read themselves from the archive through their archive
                // constructors, so reading order must match their Serialize order.
                var symbolId = new SymbolId(archive);
                var tradingEntityId = new TradingEntityId(archive);
                Dictionary<int, IValueOutput> outputs = new Dictionary<int, IValueOutput>();
                {
                    int outputsCount = ArchiveUtils.ReadInt32(archive);
                    for (int j = 0; j < outputsCount; j++)
                    {
                        int labelIndex = ArchiveUtils.ReadInt32(archive);
                        var cellData = new SpinCellData();
                        cellData.Deserialize(archive);

                        // NOTE: the plain order size string is regenerated from the deserialized order size.
                        var plainOrderSizeString = this._orderSizeAndPositionFormatter.FormatOrderSizePlain(symbolId, cellData.OrderSize);
                        cellData = new SpinCellData(cellData.OrderSize, plainOrderSizeString);
                        // Every stored row is wrapped as a spin output; the map's entity ID to
                        // type mapping is not checked at this point.
                        IValueOutput output = new TradingControlOutput<SpinCellData>(cellData);
                        outputs.Add(labelIndex, output);
                    }
                }

                // Dictionary.Add throws on a duplicate key, so an archive with the same pair twice
                // fails here.
                var key = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);
                this.TradingOutputsMap.Add(key, outputs);
            }
        }

        /// <summary>
        /// Serializes the most recent version of archive.
        /// </summary>
        /// <param name="archive">Output archive.</param>
        private void serializeRecentVersion(IBitWriter archive)
        {
            // The spin subset is collected first so that the count written equals the number of
            // pairs that follow.
            var spinOutput = this.getSpinOutputs();
            ArchiveUtils.WriteInt32(archive, spinOutput.Count);
            foreach (var outputsPair in spinOutput)
            {
                // Pair key parts are written in the same order deserializeVersion0 reads them:
                // symbol first, then entity ID.
                outputsPair.Key.First.Serialize(archive);
                outputsPair.Key.Second.Serialize(archive);

                ArchiveUtils.WriteInt32(archive, outputsPair.Value.Count);
                foreach (var indexOutput in outputsPair.Value)
                {
                    // Row index first, then the cell data; the value cast below holds because
                    // getSpinOutputs keeps only manual size entities, whose outputs hold
                    // SpinCellData.
                    ArchiveUtils.WriteInt32(archive, indexOutput.Key);
                    ((SpinCellData)indexOutput.Value.Value).Serialize(archive);
                }
            }
        }
        /// <summary>
        /// Gets button text.
        /// </summary>
        /// <param name="symbolId">Symbol ID.</param>
        /// <param name="tradingEntityType">Trading entity type.</param>
        /// <param name="distance">Order distance.</param>
        /// <param name="orderParameters">Order parameters.</param>
        /// <returns>Button text.</returns>
        private string getButtonText(SymbolId symbolId, TradingEntityType tradingEntityType, int distance, OrderParameters orderParameters)
        {
            // Only Buy and Sell default-order buttons have captions built this way; market, RFQ
            // and other buttons build their text elsewhere.
            Ensure.VerifyArgument(
                tradingEntityType == TradingEntityType.BuyButton || tradingEntityType == TradingEntityType.SellButton,
                "Invalid trading entity type: {0}",
                tradingEntityType);

            // Plain mode still applies the symbol's inversion inside GetOrderSide, so an inverted
            // symbol's Buy button is labelled and placed as Sell.
            var orderSide = this.GetOrderSide(tradingEntityType, symbolId, OrderSideMode.Plain);
            // The order type comes from the button name mode; a null type leads to an empty
            // caption and so an empty button text.
            var orderType = this.getOrderType(symbolId, tradingEntityType, distance, orderSide);
            return getButtonText(this.getDefaultOrderCaption(symbolId, orderType, orderParameters), orderSide);
        }

        /// <summary>
        /// An empty caption gives an empty text with no side prefix; otherwise the text is the side
        /// prefix, a space, then the caption, for example the Buy resource text followed by the
        /// Limit caption.
        /// </summary>
        private static string getButtonText(string orderTypeCaption, OrderSide orderSide)
        {
            if (string.IsNullOrEmpty(orderTypeCaption))
            {
                return string.Empty;
            }

            return getButtonPrefix(orderSide) + " " + orderTypeCaption;
        }

        /// <summary>
        /// Maps the effective mode to an order type for a Buy or Sell button at a row distance; a
        /// null result means the button shows no caption and gets Undefined parameters.
        /// </summary>
        private DefaultOrderType? getOrderType(SymbolId symbolId, TradingEntityType tradingEntityType, int distance, OrderSide orderSide)
        {
            var buttonNameMode = this.getCurrentButtonNameMode(symbolId);
            var isOrderTypeInverted = TradingControlManager.isOrderTypeInverted(buttonNameMode);
            switch (buttonNameMode)
            {
                case ButtonNameMode.NotInvertedCompleteName:
                case ButtonNameMode.InvertedCompleteName:
                    // CompleteName modes give a fixed type whatever the row: Limit when plain,
                    // Stop when inverted.
                    return isOrderTypeInverted ? DefaultOrderType.Stop : DefaultOrderType.Limit;
                case ButtonNameMode.NotInvertedAction:
                case ButtonNameMode.InvertedAction:
                    // Action modes reuse the drag-drop decision as if the order were dropped on
                    // the Bid column, and MarketAction modes do the same for the Ask column.
                    return this.GetDefaultOrderTypeForOrderPlacementByDragDrop(symbolId, distance, PriceType.Bid, orderSide);
                case ButtonNameMode.NotInvertedMarketAction:
                case ButtonNameMode.InvertedMarketAction:
                    return this.GetDefaultOrderTypeForOrderPlacementByDragDrop(symbolId, distance, PriceType.Ask, orderSide);
                case ButtonNameMode.NotInvertedLimitStopAction:
                case ButtonNameMode.InvertedLimitStopAction:
                    // LimitStopAction gives Sweep only for the Sell button under the plain
                    // variant; the Buy button and the inverted variant get null.
                    if (!isOrderTypeInverted && tradingEntityType == TradingEntityType.SellButton)
                    {
                        return DefaultOrderType.Sweep;
                    }

                    return null;
                case ButtonNameMode.NotInvertedLimitStopMarketAction:
                case ButtonNameMode.InvertedLimitStopMarketAction:
                    // LimitStopMarketAction gives Sweep only for the Buy button under the plain
                    // variant; every other combination gets null.
                    if (!isOrderTypeInverted && tradingEntityType == TradingEntityType.BuyButton)
                    {
                        return DefaultOrderType.Sweep;
                    }

                    return null;
            }

            // For an unknown mode, Limit is returned if execution continues past the failed
            // verification.
            Ensure.Verify(false, "Unsupported button name mode: {0}.", buttonNameMode);
            return DefaultOrderType.Limit;
        }

        /// <summary>
        /// Gets default order caption.
        /// </summary>
        /// <param name="symbolId">Symbol id.</param>
        /// <param name="orderType">Order type.</param>
        /// <param name="orderParameters">Default order parameters.</param>
        /// <returns>Default order caption.</returns>
        private string getDefaultOrderCaption(SymbolId symbolId, DefaultOrderType? orderType, OrderParameters orderParameters)
        {
            // A null order type, or one other than Limit, Sweep or Stop, gives an empty caption
            // and is not cached.
            if (orderType == null)
            {
                return string.Empty;
            }

            Dictionary<SymbolId, string> orderTypesDictionary;
            switch (orderType.Value)
            {
                case DefaultOrderType.Limit:
                    orderTypesDictionary = this._limitOrderCaptions;
                    break;
                case DefaultOrderType.Sweep:
                    orderTypesDictionary = this._sweepLimitOrderCaptions;
                    break;
                case DefaultOrderType.Stop:
                    orderTypesDictionary = this._stopOrderCaptions;
                    break;
                default:
                    return string.Empty;
            }

            string orderTypeCaption;
            // The cache key is the symbol only, so the first caption computed for a type is reused
            // for every row and for both Buy and Sell buttons of that symbol until a clear.
            if (!orderTypesDictionary.TryGetValue(symbolId, out orderTypeCaption))
            {
                // Undefined parameters give an empty caption, and that empty string is cached too,
                // so it sticks until the caches are cleared.
                orderTypeCaption = isTradingEnabledForOrderParameters(orderParameters) ?
                    this._orderGraphics.GetOrderTypeShortName(orderParameters) :
                    string.Empty;

                orderTypesDictionary[symbolId] = orderTypeCaption;
            }

            return orderTypeCaption;
        }

        /// <summary>
        /// Gets order parameters.
        /// </summary>
        /// <param name="symbolId">Symbol ID.</param>
        /// <param name="tradingEntityType">Trading entity type.</param>
        /// <param name="distance">Order distance.</param>
        /// <param name="orderSide">Order side.</param>
        /// <returns>Order parameters.</returns>
        private OrderParameters getOrderParameters(SymbolId symbolId, TradingEntityType tradingEntityType, int distance, OrderSide orderSide)
        {
            // The order type is looked up again from the mode; null yields Undefined parameters,
            // which isTradingEnabledForOrderParameters treats as not tradable.
            DefaultOrderType? orderType = this.getOrderType(symbolId, tradingEntityType, distance, orderSide);
            if (orderType == null)
            {
                return OrderParameters.GetDefaultOrderParameters(OrderType.Undefined);
            }

            var symbol = this._symbolSupervisor.GetSymbolSpecification(symbolId);
            // The first argument combines the global trading flag, an established connection and a
            // valid account, so the resulting parameters depend on connection and account state.
            return OrdersUtility.CreateDefaultOrderParameters(
                this.AreTradingOutputsEnabled() && this._tradingEnablementsHolder.IsConnectionEstablished && this._tradingEnablementsHolder.AccountId.IsValid(),
                symbol,
                this._tradingPreferencesProvider,
                this._ordPosTrkUtility,
                orderType.Value,
                this._tradingEnablementsHolder.AccountId);
        }

        /// <summary>
        /// Clears all order type captions.
        /// </summary>
        private void clearAllOrderTypeCaptions()
        {
            // Called on connection, account, preferences and enablement notification changes and
            // from Dispose; each later caption request recomputes from current order parameters.
            this._limitOrderCaptions.Clear();
            this._stopOrderCaptions.Clear();
            this._sweepLimitOrderCaptions.Clear();
        }

        private void clearOrderTypeCaptions(SymbolId symbolId)
        {
            // Clears one symbol's captions in all three caches; used when the symbol is removed
            // and when its suppression distance changes.
            this._limitOrderCaptions.Remove(symbolId);
            this._stopOrderCaptions.Remove(symbolId);
            this._sweepLimitOrderCaptions.Remove(symbolId);
        }

        /// <summary>
        /// Gets button prefix.
        /// </summary>
        /// <param name="orderSide">Order side.</param>
        /// <returns>Button prefix.</returns>
        private static string getButtonPrefix(OrderSide orderSide)
        {
            // Prefixes come from localized resources; only Buy and Sell are supported.
            switch (orderSide)
            {
                case OrderSide.Buy:
                    return Resource.BuyButtonText;
                case OrderSide.Sell:
                    return Resource.SellButtonText;
            }

            // An unsupported side gives an empty prefix if execution continues past the
            // verification.
            Ensure.Verify(false, "Invalid trading order side: {0}", orderSide);
            return string.Empty;
        }

        /// <summary>
        /// Checks whether button is enabled for trading.
        /// </summary>
        /// <param name="symbolId">Symbol id.</param>
        /// <param name="tradingEntityId">Trading entity id.</param>
        /// <returns>True if button is enabled for trading; otherwise false.</returns>
        private bool isButtonEnabled(SymbolId symbolId, TradingEntityId tradingEntityId)
        {
            // The entity ID must be registered in TradingEntityIdToTypeMap; its type selects the
            // rules applied in canTrade.
            var tradingEntityType = this.TradingEntityIdToTypeMap[tradingEntityId];
            return this.canTrade(symbolId, tradingEntityType);
        }

        /// <summary>
        /// Checks whether trading is possible.
        /// </summary>
        /// <param name="symbolId">Symbol id.</param>
        /// <param name="tradingEntityType">Trading entity type.</param>
        /// <returns>True if trading is possible; otherwise false.</returns>
        private bool canTrade(SymbolId symbolId, TradingEntityType tradingEntityType)
        {
            // Notifications received, trading outputs enabled and symbol enabled are required for
            // every entity type.
            if (!this._instrumentEnablementNotificationsReceived
                || !this.AreTradingOutputsEnabled()
                || !this._tradingEnablementsHolder.IsSymbolEnabled(symbolId))
            {
                return false;
            }

            // The RFQ button needs only those three base conditions: no readiness and no size.
            if (tradingEntityType == TradingEntityType.RequestForQuoteButton)
            {
                return true;
            }

            // Readiness is checked only when the account ID is valid; with an invalid account a
            // symbol passes without being in the ready list.
            if (this._tradingEnablementsHolder.AccountId.IsValid() && !this._readyForTradingSymbolIds.Contains(symbolId))
            {
                return false;
            }

            // Speculation type and fill effect buttons need no order size.
            if (tradingEntityType == TradingEntityType.OrderSpeculationTypeButton
                || tradingEntityType == TradingEntityType.OrderFillEffectButton)
            {
                return true;
            }

            // All remaining buttons need a nonzero manual size on their related column. Example:
            // SellButton on a plain symbol with ManualSellSize 0 returns false.
            var relatedSizeColumn = this.getRelatedSizeColumn(tradingEntityType, symbolId);
            return this._orderSizeManager.GetOrderSize(symbolId, relatedSizeColumn, false) != decimal.Zero;
        }

        /// <summary>
        /// Checks whether trading is possible.
        /// </summary>
        /// <param name="orderParameters">Order parameters to check.</param>
        /// <returns>True if trading is possible. Otherwise - false.</returns>
        private static bool isTradingEnabledForOrderParameters(OrderParameters orderParameters)
        {
            // Undefined is the only order type that marks the parameters as not tradable.
            return orderParameters.OrderType != OrderType.Undefined;
        }

        /// <summary>
        /// Creates trading output instance.
        /// </summary>
        /// <param name="symbolId">Symbol Id.</param>
        /// <param name="tradingEntityId">Trading entity Id.</param>
        /// <param name="tradingEntityType">Trading entity type.</param>
        /// <returns>Returns its result.</returns>
        private IValueOutput createTradingOutput(SymbolId symbolId, TradingEntityId tradingEntityId, TradingEntityType tradingEntityType, int distance)
        {
            // Single-row entity types must be created at row 0 only; Buy and Sell buttons get one
            // output per row, with the row index passed as the distance.
            switch (tradingEntityType)
            {
                case TradingEntityType.ManualBuySize:
                case TradingEntityType.ManualSellSize:
                    Ensure.Verify(distance == 0, "Spin outputs allowed only for parent rows.");
                    // Spins are filled from the current manual order size and its plain formatted
                    // string.
                    return new TradingControlOutput<SpinCellData>(this.createSpinCellData(symbolId, tradingEntityType));
                case TradingEntityType.BuyMarketOrderButton:
                case TradingEntityType.SellMarketOrderButton:
                    Ensure.Verify(distance == 0, "Market order placement outputs allowed only for parent rows.");
                    return new TradingControlOutput<ButtonCellData>(this.createMarketButtonCellData(symbolId, tradingEntityId, tradingEntityType));
                case TradingEntityType.BuyButton:
                case TradingEntityType.SellButton:
                    return new TradingControlOutput<ButtonCellData>(this.createDefaultOrderButtonCellData(symbolId, tradingEntityId, tradingEntityType, distance));
                case TradingEntityType.RequestForQuoteButton:
                    Ensure.Verify(distance == 0, "RFQ outputs allowed only for parent rows.");
                    return new TradingControlOutput<ButtonCellData>(this.createRfqButtonCellData(symbolId, tradingEntityId));
                case TradingEntityType.OrderSpeculationTypeButton:
                    Ensure.Verify(distance == 0, "Order speculation type outputs allowed only for parent rows.");
                    return new TradingControlOutput<ButtonCellData>(this.createOrderSpeculationTypeCellData(symbolId, tradingEntityId));
                case TradingEntityType.OrderFillEffectButton:
                    Ensure.Verify(distance == 0, "Order fill effect outputs allowed only for parent rows.");
                    return new TradingControlOutput<ButtonCellData>(this.createOrderFillEffectCellData(symbolId, tradingEntityId));
            }

            // Any other type produces null if execution continues past the verification.
            Ensure.Verify(false, "Invalid trading entity type: {0}", tradingEntityType);
            return null;
        }

        /// <summary>
        /// Creates start button cell data.
        /// </summary>
        /// <param name="symbolId">Symbol Id.</param>
        /// <param name="tradingEntityId">Trading entity Id.</param>
        /// <param name="tradingEntityType">Trading entity type.</param>
        /// <returns>Returns its result.</returns>
        private ButtonCellData createButtonCellData(SymbolId symbolId, TradingEntityId tradingEntityId, TradingEntityType tradingEntityType, int distance)
        {
            // Dispatch used by refresh paths to rebuild button cell data; it matches the button
            // cases of createTradingOutput but has no spin case and no row checks.
            if (tradingEntityType == TradingEntityType.BuyMarketOrderButton || tradingEntityType == TradingEntityType.SellMarketOrderButton)
            {
                return this.createMarketButtonCellData(symbolId, tradingEntityId, tradingEntityType);
            }

            if (tradingEntityType == TradingEntityType.BuyButton || tradingEntityType == TradingEntityType.SellButton)
            {
                return this.createDefaultOrderButtonCellData(symbolId, tradingEntityId, tradingEntityType, distance);
            }

            if (tradingEntityType == TradingEntityType.RequestForQuoteButton)
            {
                return this.createRfqButtonCellData(symbolId, tradingEntityId);
            }

            if (tradingEntityType == TradingEntityType.OrderSpeculationTypeButton)
            {
                return this.createOrderSpeculationTypeCellData(symbolId, tradingEntityId);
            }

            if (tradingEntityType == TradingEntityType.OrderFillEffectButton)
            {
                return this.createOrderFillEffectCellData(symbolId, tradingEntityId);
            }

            Ensure.Verify(false, "Invalid trading entity type: {0}.", tradingEntityType);
            return null;
        }

        /// <summary>
        /// The speculation button is available only when the type is not Original, general button
        /// availability holds and the symbol is not a synthetic strategy. It is enabled only when
        /// also available and canTrade allows it.
        /// </summary>
        private ButtonCellData createOrderSpeculationTypeCellData(SymbolId symbolId, TradingEntityId tradingEntityId)
        {
            var speculationType = this._orderSpeculationTypeManager.GetOrderSpeculationType(symbolId);
            var symbol = this._symbolSupervisor.GetSymbolSpecification(symbolId);
            var isButtonAvailable = speculationType != OrderSpeculationType.Original && this.isButtonAvailable(symbolId) && !symbol.IsSyntheticStrategy;
            var isButtonEnabled = this.isButtonEnabled(symbolId, tradingEntityId) && isButtonAvailable;
            // The speculation type is converted before its display name is read from order
            // graphics.
            var orderSpeculationType = OrdersUtility.Convert(speculationType);
            var orderSpeculationTypeName = this._orderGraphics.GetOrderSpeculationTypeName(orderSpeculationType);
            return new ButtonCellData(isButtonEnabled, orderSpeculationTypeName, isButtonAvailable);
        }

        private ButtonCellData createOrderFillEffectCellData(SymbolId symbolId, TradingEntityId tradingEntityId)
        {
            var symbol = this._symbolSupervisor.GetSymbolSpecification(symbolId);
            // The fill effect button is available when at least one fill effect value is offered,
            // general availability holds and the symbol is not a synthetic strategy.
            var isButtonAvailable = this._orderSpeculationTypeManager.GetAvailableOrderFillEffectValues(symbolId).Count() > 0 && this.isButtonAvailable(symbolId) && !symbol.IsSyntheticStrategy;
            var isButtonEnabled = this.isButtonEnabled(symbolId, tradingEntityId) && isButtonAvailable;
            // The caption shows the current fill effect after conversion through OrdersUtility.
            var reschedulingMode = OrdersUtility.Convert(this._orderSpeculationTypeManager.GetOrderFillEffect(symbolId));
            var reschedulingModeName = this._orderGraphics.GetOrderFillEffectName(reschedulingMode);
            return new ButtonCellData(isButtonEnabled, reschedulingModeName, isButtonAvailable);
        }

        private ButtonCellData createRfqButtonCellData(SymbolId symbolId, TradingEntityId tradingEntityId)
        {
            // Availability controls both the caption and the availability flag; the enabled flag
            // also needs canTrade in createButtonCellData.
            var isAvailable = this.isButtonAvailable(symbolId);
            var captionText = isAvailable ? RFQ_BUTTON_CAPTION : string.Empty;
            return this.createButtonCellData(symbolId, tradingEntityId, isAvailable, captionText);
        }

        /// <summary>
        /// Returns true whenever trading is not possible (outputs disabled, no connection, invalid
        /// account or unresolved symbol). Otherwise it is false for synthetic strategies and true
        /// when any of Limit, Stop, Sweep or Market is allowed for the symbol and account.
        /// </summary>
        private bool isButtonAvailable(SymbolId symbolId)
        {
            bool isButtonAvailable = false;
            try
            {
                var symbol = this._symbolSupervisor.GetSymbolSpecification(symbolId);
                // The synthetic strategy check applies only when trading is possible; otherwise
                // the first condition below already gives true.
                if (this.isTradingPossible(symbol) && symbol.IsSyntheticStrategy)
                {
                    return false;
                }

                // Each IsOrderAllowed call runs only if the checks before it failed, so Market is
                // queried only when Limit, Stop and Sweep are all refused.
                isButtonAvailable =
                    !this.isTradingPossible(symbol) ||
                    this._ordPosTrkUtility.IsOrderAllowed(
                        symbol.FullSymbol,
                        this._tradingEnablementsHolder.AccountId,
                        new OrderParameters(OrderType.Limit)) ||
                    this._ordPosTrkUtility.IsOrderAllowed(
                    symbol.FullSymbol,
                    this._tradingEnablementsHolder.AccountId,
                    new OrderParameters(OrderType.Stop)) ||
                    this._ordPosTrkUtility.IsOrderAllowed(
                    symbol.FullSymbol,
                    this._tradingEnablementsHolder.AccountId,
                    new OrderParameters(OrderType.Sweep)) ||
                    this._ordPosTrkUtility.IsOrderAllowed(
                    symbol.FullSymbol,
                    this._tradingEnablementsHolder.AccountId,
                    new OrderParameters(OrderType.Market));
            }
            catch (Exception ex)
            {
                // Any exception is logged and the button is reported unavailable, because the flag
                // keeps its initial false value.
                Log.Error(
                    ex,
                    "[TradingControlManager.isButtonAvailable] failed to check button availability. Symbol: {0}, accountId: {1}.",
                    this._symbolSupervisor.GetSymbolSpecification(symbolId).FullSymbol,
                    this._tradingEnablementsHolder.AccountId);
            }

            return isButtonAvailable;
        }

        private ButtonCellData createMarketButtonCellData(SymbolId symbolId, TradingEntityId tradingEntityId, TradingEntityType tradingEntityType)
        {
            // Starts disabled with empty text, so a failure in the try block leaves the market
            // button unavailable and without a caption.
            bool isEnabledForTrading = false;
            string buttonText = string.Empty;
            try
            {
                OrderParameters orderParameters = new OrderParameters(OrderType.Market);
                var symbol = this._symbolSupervisor.GetSymbolSpecification(symbolId);

                // Enabled for trading when trading is not possible at all, or when the symbol is
                // not a synthetic strategy and a Market order is allowed for it.
                isEnabledForTrading = !this.isTradingPossible(symbol)
                    || (!symbol.IsSyntheticStrategy && this._ordPosTrkUtility.IsOrderAllowed(symbol.FullSymbol, this._tradingEnablementsHolder.AccountId, orderParameters));

                if (isEnabledForTrading)
                {
                    // Text is built only when enabled; its side comes straight from the entity
                    // type, with no inversion applied, unlike default-order buttons.
                    string orderTypeName = this._orderGraphics.GetOrderTypeShortName(orderParameters);
                    OrderSide orderSide = tradingEntityType == TradingEntityType.BuyMarketOrderButton ? OrderSide.Buy : OrderSide.Sell;
                    buttonText = getButtonText(orderTypeName, orderSide);
                }
            }
            catch (Exception ex)
            {
                Log.Error(
                    ex,
                    "[TradingControlManager.createMarketButtonCellData] failed to create market order parameters. Symbol: {0}, accountId: {1}.",
                    this._symbolSupervisor.GetSymbolSpecification(symbolId).FullSymbol,
                    this._tradingEnablementsHolder.AccountId);
            }

            // isEnabledForTrading becomes the availability flag, and the final enabled flag also
            // needs canTrade.
            return this.createButtonCellData(symbolId, tradingEntityId, isEnabledForTrading, buttonText);
        }

        /// <summary>
        /// True only when the global flag is on, the connection is up, the account is valid and the
        /// symbol is resolved; per-symbol enablement and readiness are not part of it.
        /// </summary>
        private bool isTradingPossible(SymbolSpecification symbolSpecification)
        {
            return this.AreTradingOutputsEnabled()
                && this._tradingEnablementsHolder.IsConnectionEstablished
                && this._tradingEnablementsHolder.AccountId.IsValid()
                && symbolSpecification.ResolveState == ResolveState.Resolved;
        }

        private ButtonCellData createDefaultOrderButtonCellData(SymbolId symbolId, TradingEntityId tradingEntityId, TradingEntityType tradingEntityType, int distance)
        {
            // The side, the order parameters and the text are all derived for this row's distance,
            // because the Action modes can choose different types per row.
            OrderSide orderSide = this.GetOrderSide(tradingEntityType, symbolId, OrderSideMode.Plain);
            OrderParameters orderParameters = this.getOrderParameters(symbolId, tradingEntityType, distance, orderSide);
            string buttonText = this.getButtonText(symbolId, tradingEntityType, distance, orderParameters);
            var symbol = this._symbolSupervisor.GetSymbolSpecification(symbolId);
            // When trading is not possible the button counts as enabled for trading; otherwise it
            // needs defined parameters and a symbol that is not a synthetic strategy.
            var isEnabledForTrading = !this.isTradingPossible(symbol) || (isTradingEnabledForOrderParameters(orderParameters) && !symbol.IsSyntheticStrategy);
            return this.createButtonCellData(symbolId, tradingEntityId, isEnabledForTrading, buttonText);
        }

        /// <summary>
        /// Creates button cell data.
        /// </summary>
        /// <param name="symbolId">Symbol id.</param>
        /// <param name="isEnabledForTrading">Is enabled for trading.</param>
        /// <returns>Button cell data.</returns>
        private ButtonCellData createButtonCellData(SymbolId symbolId, TradingEntityId tradingEntityId, bool isEnabledForTrading, string buttonText)
        {
            // The final enabled flag needs both canTrade for this entity and the caller's flag;
            // the caller's flag is passed through on its own as availability.
            return new ButtonCellData(this.isButtonEnabled(symbolId, tradingEntityId) && isEnabledForTrading, buttonText, isEnabledForTrading);
        }

        /// <summary>
        /// Creates missed outputs.
        /// </summary>
        private void createMissedOutputs()
        {
            // Pairs already present, such as spins restored from the archive, are skipped whole,
            // even if they hold fewer rows than the overload below would create.
            foreach (var tradingEntity in this.TradingEntityIdToTypeMap)
            {
                foreach (var symbolId in this._symbolSupervisor.GetSymbolIds())
                {
                    TypedPair<SymbolId, TradingEntityId> key = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntity.Key);
                    if (!this.TradingOutputsMap.ContainsKey(key))
                    {
                        this.createMissedOutputs(symbolId, tradingEntity.Key);
                    }
                }
            }
        }

        private void createMissedOutputs(SymbolId symbolId, TradingEntityId tradingEntityId)
        {
            // Creates the row dictionary if the pair is new, then adds any missing row index;
            // existing outputs are never replaced.
            TypedPair<SymbolId, TradingEntityId> key = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);
            if (!this.TradingOutputsMap.ContainsKey(key))
            {
                this.TradingOutputsMap.Add(key, new Dictionary<int, IValueOutput>());
            }

            var outputs = this.TradingOutputsMap[key];
            var tradingEntityType = this.TradingEntityIdToTypeMap[tradingEntityId];
            // Market, size, RFQ, speculation and fill effect entities hold only row 0; other
            // entities hold rows 0 through the DOM depth, for example depth 3 gives four outputs.
            int maxOutputIndex = (tradingEntityType == TradingEntityType.BuyMarketOrderButton
                || tradingEntityType == TradingEntityType.SellMarketOrderButton
                || tradingEntityType == TradingEntityType.ManualBuySize
                || tradingEntityType == TradingEntityType.ManualSellSize
                || tradingEntityType == TradingEntityType.RequestForQuoteButton
                || tradingEntityType == TradingEntityType.OrderSpeculationTypeButton
                || tradingEntityType == TradingEntityType.OrderFillEffectButton) ?
                0 :
                this._domDepthManager.GetDomDepth(symbolId);

            for (int outputIndex = 0; outputIndex <= maxOutputIndex; ++outputIndex)
            {
                if (!outputs.ContainsKey(outputIndex))
                {
                    outputs.Add(outputIndex, this.createTradingOutput(symbolId, tradingEntityId, tradingEntityType, outputIndex));
                }
            }
        }

        /// <summary>
        /// Gets spin outputs map.
        /// </summary>
        /// <returns>Returns spin outputs map.</returns>
        private Dictionary<TypedPair<SymbolId, TradingEntityId>, Dictionary<int, IValueOutput>> getSpinOutputs()
        {
            // A new outer dictionary is built, but each value is the same row dictionary object
            // held in TradingOutputsMap.
            var spinOutputs = new Dictionary<TypedPair<SymbolId, TradingEntityId>, Dictionary<int, IValueOutput>>();
            foreach (var outputsPair in this.TradingOutputsMap)
            {
                TradingEntityType tradingEntityType = this.TradingEntityIdToTypeMap[outputsPair.Key.Second];
                // Only manual size entities are spins; these are the only outputs
                // serializeRecentVersion writes.
                if (tradingEntityType == TradingEntityType.ManualBuySize || tradingEntityType == TradingEntityType.ManualSellSize)
                {
                    spinOutputs.Add(outputsPair.Key, outputsPair.Value);
                }
            }

            return spinOutputs;
        }

        /// <summary>
        /// Finds trading entity Id by trading entity type.
        /// </summary>
        /// <param name="type">Trading entity type.</param>
        /// <returns>Trading entity ID.</returns>
        private IEnumerable<TradingEntityId> findTradingEntityId(TradingEntityType type)
        {
            // Several entity IDs can share one type, so this lazily yields every matching ID,
            // possibly none.
            foreach (var tradingEntityIdTypePair in this.TradingEntityIdToTypeMap)
            {
                if (tradingEntityIdTypePair.Value == type)
                {
                    yield return tradingEntityIdTypePair.Key;
                }
            }
        }

        /// <summary>
        /// Handles order size changed event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void onOrderSizeManagerOrderSizeChanged(object sender, DataEventArgs<TypedPair<SymbolId, TradingEntityType>> e)
        {
            // The event data is a (symbol, manual size entity type) pair.
            this.updateOrderSizeOutputs(e.Data.First, e.Data.Second);
        }

        /// <summary>
        /// Updates order size outputs.
        /// </summary>
        /// <param name="symbolId">Symbol ID.</param>
        /// <param name="tradingEntityType">Trading entity type.</param>
        private void updateOrderSizeOutputs(SymbolId symbolId, TradingEntityType tradingEntityType)
        {
            // Nothing is updated while trading outputs are disabled or the symbol is disabled, so
            // spins can show a stale size until a later change.
            if (!this.AreTradingOutputsEnabled() || !this._tradingEnablementsHolder.IsSymbolEnabled(symbolId))
            {
                return;
            }

            // NOTE: For spin shown only the value from output with key 0 because spin can't be multiline, so in other outputs button disabled and 
            // it is unusable. Actually it's counted, but not shown. 
            var cellData = this.createSpinCellData(symbolId, tradingEntityType);
            // The same cell data instance goes into row 0 of every entity of this type; row 0 must
            // exist and hold a SpinCellData output, or the cast and lookup fail.
            foreach (var tradingEntityId in this.findTradingEntityId(tradingEntityType))
            {
                var key = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);
                ((TradingControlOutput<SpinCellData>)this.TradingOutputsMap[key][0]).Value = cellData;

                // The matching side's buttons are refreshed once per matching entity ID; no
                // ModelDataChanged event is raised from this path.
                this.updateButtonOnOrderSizeChanged(tradingEntityType, symbolId);
            }
        }

        /// <summary>
        /// Creates spin cell data.
        /// </summary>
        /// <param name="symbolId">Symbol Id.</param>
        /// <param name="tradingEntityType">Trading entity type (ManualBuySize or ManualSellSize).</param>
        /// <returns>Returns its result.</returns>
        private SpinCellData createSpinCellData(SymbolId symbolId, TradingEntityType tradingEntityType)
        {
            // Only the two manual size types are valid; the size is read from the order size
            // manager and formatted to its plain string.
            Ensure.Verify(tradingEntityType == TradingEntityType.ManualBuySize || tradingEntityType == TradingEntityType.ManualSellSize, "Unexpected trading entity type: {0}.", tradingEntityType);
            decimal orderSize = this._orderSizeManager.GetOrderSize(symbolId, tradingEntityType, false);
            string orderSizePlain = this._orderSizeAndPositionFormatter.FormatOrderSizePlain(symbolId, orderSize);
            return new SpinCellData(orderSize, orderSizePlain);
        }

        /// <summary>
        /// Handles contract root settings received event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void onContractRootSettingsReceived(object sender, EventArgs e)
        {
            // Refreshes every symbol's buttons without clearing cached captions.
            this.updateAllButtonsCellOutputs(toExcludeSpecific: false);
        }

        /// <summary>
        /// Handles contract root settings changed event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void onContractRootSettingsChanged(object sender, DataEventArgs<SymbolId> e)
        {
            // The changed symbol in the event data is not used; all symbols are refreshed and
            // cached captions stay in place.
            this.updateAllButtonsCellOutputs(toExcludeSpecific: false);
        }

        /// <summary>
        /// Updates button enabled state.
        /// </summary>
        private void updateButtonEnabledState(SymbolId symbolId)
        {
            // Covers all seven button types of the symbol, so a readiness change can flip any of
            // them.
            this.updateButtonOnRoutingChanged(TradingEntityType.BuyMarketOrderButton, symbolId);
            this.updateButtonOnRoutingChanged(TradingEntityType.BuyButton, symbolId);
            this.updateButtonOnRoutingChanged(TradingEntityType.SellMarketOrderButton, symbolId);
            this.updateButtonOnRoutingChanged(TradingEntityType.SellButton, symbolId);
            this.updateButtonOnRoutingChanged(TradingEntityType.RequestForQuoteButton, symbolId);
            this.updateButtonOnRoutingChanged(TradingEntityType.OrderSpeculationTypeButton, symbolId);
            this.updateButtonOnRoutingChanged(TradingEntityType.OrderFillEffectButton, symbolId);
        }

        /// <summary>
        /// Updates button on order size changed.
        /// </summary>
        /// <param name="spinTradingEntityType">Spin trading entity type.</param>
        /// <param name="symbolId">Symbol Id.</param>
        private void updateButtonOnOrderSizeChanged(TradingEntityType spinTradingEntityType, SymbolId symbolId)
        {
            // A ManualBuySize change refreshes the buy market and buy default buttons; a
            // ManualSellSize change refreshes the sell ones.
            switch (spinTradingEntityType)
            {
                case TradingEntityType.ManualBuySize:
                    this.updateButtonOnRoutingChanged(TradingEntityType.BuyMarketOrderButton, symbolId);
                    this.updateButtonOnRoutingChanged(TradingEntityType.BuyButton, symbolId);
                    break;
                case TradingEntityType.ManualSellSize:
                    this.updateButtonOnRoutingChanged(TradingEntityType.SellMarketOrderButton, symbolId);
                    this.updateButtonOnRoutingChanged(TradingEntityType.SellButton, symbolId);
                    break;
                default:
                    Ensure.Verify(false, "Unsupported spin trading entity type: {0}.", spinTradingEntityType);
                    break;
            }
        }

        /// <summary>
        /// Updates button on routing changed.
        /// </summary>
        /// <param name="tradingEntityType">Trading entity type.</param>
        /// <param name="symbolId">Symbol Id.</param>
        private void updateButtonOnRoutingChanged(TradingEntityType tradingEntityType, SymbolId symbolId)
        {
            // Rebuilds a button row only when the enabled flag computed now differs from the
            // stored IsEnabled, so caption changes alone are not picked up here.
            foreach (var tradingEntityId in this.findTradingEntityId(tradingEntityType))
            {
                var key = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);
                Dictionary<int, IValueOutput> outputs;
                if (this.TradingOutputsMap.TryGetValue(key, out outputs))
                {
                    // Loops over a copy of the row indexes; the enabled flag does not depend on
                    // the row, so it gives the same answer for each row.
                    foreach (var outputIndex in new List<int>(outputs.Keys))
                    {
                        var isButtonEnabled = this.isButtonEnabled(symbolId, tradingEntityId);
                        // Rows whose value is not ButtonCellData are skipped by the as cast.
                        var buttonCellData = this.TradingOutputsMap[key][outputIndex].Value as ButtonCellData;
                        if (buttonCellData != null && isButtonEnabled != buttonCellData.IsEnabled)
                        {
                            // The whole cell is rebuilt through the per-type dispatch, so text and
                            // availability are refreshed along with the enabled flag.
                            ButtonCellData cellData = this.createButtonCellData(symbolId, tradingEntityId, tradingEntityType, outputIndex);
                            ((TradingControlOutput<ButtonCellData>)this.TradingOutputsMap[key][outputIndex]).Value = cellData;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles trading preferences changed event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void onTradingPreferencesChanged(object sender, EventArgs e)
        {
            // Captions are cleared first so the full refresh rebuilds them from the new
            // preferences for every symbol.
            this.clearAllOrderTypeCaptions();
            this.updateAllButtonsCellOutputs(false);
        }

        /// <summary>
        /// Updates start button cell outputs.
        /// </summary>
        /// <param name="symbolId">Symbol ID to update.</param>
        /// <param name="raiseDataLayoutChangedEventNeeded">This parameter used for updating button that visible in manual size control panel, when "set button mode" option is on.</param>
        private bool updateButtonsCellOutputs(SymbolId symbolId, bool raiseDataLayoutChangedEventNeeded = true)
        {
            // Rebuilds every button row of one symbol and reports whether any cell changed; spin
            // outputs are left alone.
            bool isChanged = false;

            foreach (var tradingEntityId in this.TradingEntityIdToTypeMap.Keys)
            {
                var key = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);
                Dictionary<int, IValueOutput> outputs;
                if (this.TradingOutputsMap.TryGetValue(key, out outputs))
                {
                    var outputIndexes = new List<int>(outputs.Keys);
                    var tradingEntityType = this.TradingEntityIdToTypeMap[tradingEntityId];
                    // Only these seven button types are rebuilt; manual size spins keep their
                    // values.
                    if (tradingEntityType == TradingEntityType.BuyMarketOrderButton
                        || tradingEntityType == TradingEntityType.BuyButton
                        || tradingEntityType == TradingEntityType.SellMarketOrderButton
                        || tradingEntityType == TradingEntityType.SellButton
                        || tradingEntityType == TradingEntityType.RequestForQuoteButton
                        || tradingEntityType == TradingEntityType.OrderSpeculationTypeButton
                        || tradingEntityType == TradingEntityType.OrderFillEffectButton)
                    {
                        foreach (var outputIndex in outputIndexes)
                        {
                            var button = (TradingControlOutput<ButtonCellData>)this.TradingOutputsMap[key][outputIndex];
                            var buttonCellData = this.createButtonCellData(symbolId, tradingEntityId, tradingEntityType, outputIndex);
                            // A row is replaced only when the new cell data differs by Equals, so
                            // an unchanged rebuild does not count as a change.
                            if (!button.Value.Equals(buttonCellData))
                            {
                                button.Value = buttonCellData;
                                isChanged = true;
                            }
                        }
                    }
                }
            }

            // Callers that batch several symbols pass false and raise one event themselves.
            if (isChanged && raiseDataLayoutChangedEventNeeded)
            {
                this.raiseModelDataChangedEvent();
            }

            // Returned so updateAllButtonsCellOutputs can combine results into a single event.
            return isChanged;
        }

        /// <summary>
        /// Updates all button cell outputs.
        /// </summary>
        /// <param name="toExcludeSpecific">To exclude instrument with specified button mode.</param>
        private void updateAllButtonsCellOutputs(bool toExcludeSpecific)
        {
            // Rebuilds each symbol with the event suppressed, then raises at most one
            // ModelDataChanged if any symbol changed.
            bool raiseDataLayoutChangedEventNeeded = false;
            foreach (var symbolId in this._symbolSupervisor.GetSymbolIds())
            {
                // With toExcludeSpecific set, the symbol named by the specific override is skipped
                // because its mode is not the global one.
                if (!toExcludeSpecific || this._specificButtonNameMode == null || this._specificButtonNameMode.SymbolId != symbolId)
                {
                    raiseDataLayoutChangedEventNeeded |= this.updateButtonsCellOutputs(
                        symbolId,
                        raiseDataLayoutChangedEventNeeded: false);
                }
            }

            if (raiseDataLayoutChangedEventNeeded)
            {
                this.raiseModelDataChangedEvent();
            }
        }

        /// <summary>
        /// Raises model data changed event.
        /// </summary>
        private void raiseModelDataChangedEvent()
        {
            // In this class ModelDataChanged is raised only through this method.
            EventsHelper.SafeInvoke(this.ModelDataChanged, this, EventArgs.Empty);
        }

        private static OrderSide getOppositeOrderSide(OrderSide orderSide)
        {
            // Buy and Sell swap; any other side throws MonitorModelException.
            switch (orderSide)
            {
                case OrderSide.Buy:
                    return OrderSide.Sell;
                case OrderSide.Sell:
                    return OrderSide.Buy;
            }

            throw new MonitorModelException(string.Format("Not supported order side is provided {0}", orderSide));
        }

        /// <summary>
        /// Handles SuppressionDistanceChanged event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void onSuppressionDistanceChanged(object sender, EventArgs e)
        {
            // With no specific override the change is ignored; otherwise only the overridden
            // symbol's captions are cleared and its buttons rebuilt.
            if (this._specificButtonNameMode == null)
            {
                return;
            }

            this.clearOrderTypeCaptions(this._specificButtonNameMode.SymbolId);
            this.updateButtonsCellOutputs(
                this._specificButtonNameMode.SymbolId,
                raiseDataLayoutChangedEventNeeded: true);
        }

        /// <summary>
        /// Determines whether given price type has limit or stop order price. Returns null of wase an error.
        /// </summary>
        /// <param name="symbolId">Symbol id.</param>
        /// <param name="priceDistance">Price distance.</param>
        /// <param name="priceType">Price type.</param>
        /// <returns>True if order is limit, false if it stop.</returns>
        private bool? isLimitOrderType(SymbolId symbolId, bool isOrderTypeInverted, int priceDistance, PriceType priceType)
        {
            // The Ask column is compared with the buy-side range and any other column with the
            // sell-side range.
            IOrderTypeSuppressionDistanceOutput orderTypeSuppressionDistanceOutput = this._orderTypeSuppressionDistanceManager.GetOrderTypeSuppressionDistanceOutput(symbolId);
            // A missing suppression output or range is logged as a warning and returns null, which
            // makes the caller keep its base default.
            if (orderTypeSuppressionDistanceOutput == null)
            {
                Log.Warn("[TradingControlManager.isLimitOrderType] Can't get order type suppression distance output: symbolId: {0}, distance: {1}, priceType: {2}", symbolId, priceDistance, priceType);
                return null;
            }

            int? stopsSuppressedByLimitsRangeValue = priceType == PriceType.Ask ? orderTypeSuppressionDistanceOutput.StopsSuppressedByLimitsRangeOnBuySide : orderTypeSuppressionDistanceOutput.StopsSuppressedByLimitsRangeOnSellSide;
            if (!stopsSuppressedByLimitsRangeValue.HasValue)
            {
                Log.Warn("[TradingControlManager.isLimitOrderType] Can't get stops suppressed by limits range: symbolId: {0}, distance: {1}, priceType: {2}", symbolId, priceDistance, priceType);
                return null;
            }

            // Limit when the distance exceeds the range, Stop otherwise, with inversion flipping
            // the result. Example: range 3 and distance 5 give Limit, distance 2 gives Stop, and
            // an inverted mode reverses both.
            return (priceDistance > stopsSuppressedByLimitsRangeValue.Value) != isOrderTypeInverted;
        }

        /// <summary>
        /// Gets price distance from given price. Returns null if there was an error.
        /// </summary>
        /// <param name="price">Price for which needed to calculate inner pool.</param>
        /// <param name="orderSide">Order side that indicates price.</param>
        /// <param name="symbolId">Symbol Id.</param>
        /// <returns>Top of the range value.</returns>
        private int? getPriceDistance(double price, OrderSide orderSide, SymbolId symbolId)
        {
            // A buy is measured against the Ask calculator and a sell against the Bid calculator.
            var priceType = orderSide == OrderSide.Buy ? PriceType.Ask : PriceType.Bid;
            var calculator = this._priceCalculatorManager.GetContractPriceCalculator(symbolId, priceType);
            if (calculator == null)
            {
                // A missing calculator gives null, and the drag-drop caller then keeps its base
                // default.
                return null;
            }

            var priceKey = PriceKey.GetMarketPrice(price);
            // The distance comes from the calculator for a market PriceKey of the price; it may be
            // null when the price is not on that side.
            return calculator.GetDistance(priceKey);
        }
    }
}
