/*
 * Presents one trading entity's native and synthetic quotes in a UI cell, decides which side's
 * prices, buttons and tooltips apply, and turns left clicks into Trade events. The constructor
 * hooks the entity's events and builds one native and one synthetic price data object. The
 * Visible, IsDisabled, ShouldDisplayQuotes, SubscriptionLevel, NuggetDisplayType and
 * sleeping-state setters all lead to adjustSubscription, which calls changeSubscriptionLevel; that
 * pushes levels into both price data objects and then recomputes button disability and visibility.
 * Price changes mark the nugget dirty, and UpdateData refreshes the data, the best-side flags and
 * the summary position. Mouse handlers track the hovered and last clicked regions, and the
 * working-order, price and position queries read the last clicked region.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.Thermometer;
using QUAREVIA.Framework.UI.Controls.ToolTipController;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.SymbolEntryIC;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.TradingComponentsContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;
using SymbolOrderSide = QUAREVIA.Market.Model.SpreadMatrixContract.OrderSide;
using OrderType = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderType;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    public class SpreadNugget : MarketNuggetBase, ISpreadNugget, INugget
    {
        #region Constructor
        /// <summary>
        /// One calculator built with 0, held in a static field and so shared by every instance;
        /// each synthetic price data is given it, while native price data gets the calculator
        /// passed to the constructor.
        /// </summary>
        private static readonly IMaxValueCalculator _syntheticMaxTradedVolumeCalculator = new FakeMaxValueCalculator(0);
        /// <summary>
        /// Per-nugget calculator for native traded volume; besides feeding the native price data,
        /// it is updated directly while the nugget sleeps and still takes part in the maximum
        /// calculation.
        /// </summary>
        private IMaxValueCalculator _nativeMaxTradedVolumeCalculator;
        /// <summary>
        /// Lock held by the setters that change subscription state (SleepingState, the interface
        /// IsDisabled, ShouldDisplayQuotes, the interface Visible and SubscriptionLevel), so each
        /// check-and-change runs as one step.
        /// </summary>
        private readonly object _syncRoot = new object();
        private readonly string _displayName = string.Empty;
        private readonly string _displayNameHighlightedPart = string.Empty;
        private readonly SpreadNuggetView _view;
        private bool _isPriceLabelShown = true;
        private bool _isRegionPressed;
        private bool _isNativeAskBest = true;
        private bool _isNativeBidBest = true;
        /// <summary>
        /// Both hiding flags start true, so limit groups stay hidden and market groups stay hidden
        /// until IsLimitButtonShallBeHidden or IsMarketButtonShallBeHidden is set to false.
        /// </summary>
        private bool _isLimitButtonsShallBeHidden = true;
        private bool _isMarketButtonsShallBeHidden = true;
        private bool _isVolumeShown;
        private SpreadNuggetRegion _mouseOverRegion;
        private SpreadNuggetRegion _mouseClickedRegion;
        private ITradingEntity _tradingEntity;
        /// <summary>
        /// Price display that was last applied to the subscriptions; changeSubscriptionLevel
        /// compares against it to skip repeated work, and getActivePriceDataList reads it instead
        /// of _currentPriceDisplayType.
        /// </summary>
        private EPriceDisplay _updatedPrices = EPriceDisplay.BothPrices;
        /// <summary>
        /// Level last applied to the price data; it drops to None whenever subscription is not
        /// allowed, while _subscriptionLevel keeps the requested level.
        /// </summary>
        private MarketDataSubscriptionLevel _updateLevel = MarketDataSubscriptionLevel.None;
        private bool _isDisabled;
        private bool _shouldDisplayQuotes = true;
        /// <summary>
        /// Measures how long the nugget has been invisible: the Visible setter resets it on every
        /// change and onVisibilityChanged restarts it when the nugget becomes hidden, and
        /// SleepIfInvisibilityTimeoutExceeded compares its Elapsed time with the timeout.
        /// </summary>
        private readonly Stopwatch _invisibleStateStopwatch = Stopwatch.StartNew();
        private SleepingStates _sleepingState;
        private bool _isSleepingAndTakePartInMaxTradedVolumeCalculation;
        /// <summary>
        /// Button state per button group. setButtonState stores under the operation it is given,
        /// while getButtonState first maps the operation to its buy/sell group, so setters are
        /// expected to pass group values. A missing entry reads as disabled.
        /// </summary>
        private readonly Dictionary<TradeOperation, bool> _isButtonGroupDisabled = new Dictionary<TradeOperation, bool>();
        /// <summary>
        /// A missing entry reads as hidden; each read of a missing key adds the default to the
        /// dictionary.
        /// </summary>
        private readonly Dictionary<TradeOperation, bool> _isButtonGroupVisible = new Dictionary<TradeOperation, bool>();
        /// <summary>
        /// Requested subscription level, set through SubscriptionLevel and reapplied by
        /// adjustSubscription whenever subscribing is allowed.
        /// </summary>
        private MarketDataSubscriptionLevel _subscriptionLevel = MarketDataSubscriptionLevel.None;
        private bool _areNativePricesNotEmpty;
        private bool _areSyntheticPricesNotEmpty;
        private ISpreadNuggetPriceData _nativePriceData;
        private ISpreadNuggetCompositePriceData _syntheticPriceData;
        private EPriceDisplay _currentPriceDisplayType = EPriceDisplay.BothPrices;

        /// <summary>
        /// setTradingEntity must run before initializePriceData, because the price data is built
        /// from the entity's quote dispatchers. _view is taken last from the base View by a cast,
        /// which throws if the view is not a SpreadNuggetView.
        /// </summary>
        public SpreadNugget(ITradingEntity tradingEntity, INuggetContainer container, string displayName, string displayNamePartToHighlight,
            ISynchronizeInvoke syncInvoke, IMaxValueCalculator nativeMaxTradedVolumeCalculator)
            : base("SYMBOL", container, syncInvoke)
        {
            // Only the entity is checked; null display names are replaced by empty strings below.
            QUAREVIAUtils.VerifyArgumentNotNull(tradingEntity, "tradingEntity");

            _displayName = displayName ?? string.Empty;
            _displayNameHighlightedPart = displayNamePartToHighlight ?? string.Empty;
            setTradingEntity(tradingEntity);
            initializePriceData(nativeMaxTradedVolumeCalculator);
            _view = ((SpreadNuggetView)View);
        }
        #endregion Constructor

        #region Properties

        internal ISpreadNuggetPriceData NativePriceData
        {
            get { return _nativePriceData; }
        }
        internal ISpreadNuggetPriceData SyntheticPriceData
        {
            get { return _syntheticPriceData; }
        }
        /// <summary>
        /// Set by updateSummaryOrdersPosition from the price data that is active for the entity
        /// type and the applied price display.
        /// </summary>
        internal OrdersPositionData SummaryOrdersPosition { get; private set; }

        internal bool IsNativeAskBest
        {
            get { return _isNativeAskBest; }
            private set { _isNativeAskBest = value; }
        }
        internal bool IsNativeBidBest
        {
            get { return _isNativeBidBest; }
            private set { _isNativeBidBest = value; }
        }
        /// <summary>
        /// True only when the native side reports implied and explicit volumes and the implied
        /// share of the combined volume is exactly one, as computed in UpdateData.
        /// </summary>
        internal bool IsNativeAskVolumeImplied { get; private set; }
        internal bool IsNativeBidVolumeImplied { get; private set; }

        internal bool IsRegionPressed
        {
            get { return _isRegionPressed; }
            set
            {
                // The nugget is marked dirty only on an actual change, with no data or metadata
                // flag, so a repeated press does not trigger extra work.
                if (_isRegionPressed != value)
                {
                    _isRegionPressed = value;
                    SetDirty(DirtyFlags.None);
                }
            }
        }
        internal bool IsVolumeShown
        {
            get { return _isVolumeShown; }
            set
            {
                if (_isVolumeShown != value)
                {
                    _isVolumeShown = value;
                    // Only switching volumes on requests a data refresh; switching them off just
                    // clears the flag.
                    if (value)
                        SetDirty(DirtyFlags.Data);
                }
            }
        }
        internal SpreadNuggetRegion MouseOverRegion
        {
            get { return _mouseOverRegion; }
            set
            {
                if (_mouseOverRegion != value)
                {
                    // The field is written directly, so leaving a region cancels a pending press
                    // without a second SetDirty call through IsRegionPressed.
                    _isRegionPressed = false;
                    _mouseOverRegion = value;
                    SetDirty(DirtyFlags.None);
                }
            }
        }
        internal bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                if (_isDisabled != value)
                {
                    _isDisabled = value;
                    // Disabling only marks the nugget dirty; enabling also flags metadata and
                    // data, because updates may have been dropped while disabled.
                    SetDirty(value ? DirtyFlags.None : (DirtyFlags.MetaData | DirtyFlags.Data));
                }
            }
        }
        internal bool IsPriceLabelShown
        {
            get { return _isPriceLabelShown; }
            private set
            {
                if (_isPriceLabelShown != value)
                {
                    _isPriceLabelShown = value;
                    SetDirty(DirtyFlags.None);
                }
            }
        }

        /// <summary>
        /// Changes to this value unsubscribe or resubscribe, since IsSubscriptionAllowed requires
        /// the state to be exactly Awake, that is, no flag set.
        /// </summary>
        internal SleepingStates SleepingState
        {
            get { return _sleepingState; }
            private set
            {
                lock (_syncRoot)
                {
                    if (_sleepingState == value)
                        return;
                    _sleepingState = value;
                    // Passing true makes adjustSubscription drop to None when any sleeping flag is
                    // set.
                    adjustSubscription(true);
                }
            }
        }
        /// <summary>
        /// While sleeping with a traded-volume subscription, the nugget keeps feeding the shared
        /// native calculator by hand.
        /// </summary>
        internal bool IsSleepingAndTakePartInMaxTradedVolumeCalculation
        {
            get { return _isSleepingAndTakePartInMaxTradedVolumeCalculation; }
            private set
            {
                if (_isSleepingAndTakePartInMaxTradedVolumeCalculation == value)
                    return;
                _isSleepingAndTakePartInMaxTradedVolumeCalculation = value;
                // On entry, the current valid volume is pushed into the calculator, and the
                // handler is attached so the calculator can ask for this nugget's volume later.
                if (_isSleepingAndTakePartInMaxTradedVolumeCalculation)
                {
                    if (_nativePriceData.TradedVolume != PriceVolumePair.InvalidVolume)
                        _nativeMaxTradedVolumeCalculator.UpdateMaxValue(_nativePriceData.TradedVolume);
                    _nativeMaxTradedVolumeCalculator.ValueRequested += nativeMaxTradedVolumeCalculator_ValueRequested;
                }
                else
                {
                    // On exit, the handler is detached before ResetMaxValue runs with the last
                    // valid volume; an invalid volume skips the reset.
                    _nativeMaxTradedVolumeCalculator.ValueRequested -= nativeMaxTradedVolumeCalculator_ValueRequested;
                    if (_nativePriceData.TradedVolume != PriceVolumePair.InvalidVolume)
                        _nativeMaxTradedVolumeCalculator.ResetMaxValue(_nativePriceData.TradedVolume);
                }
            }
        }

        protected bool IsSubscriptionAllowed
        {
            // All four conditions must hold; if any fails, adjustSubscription either keeps or
            // drops the subscription depending on its argument.
            get { return Visible && !IsDisabled && ShouldDisplayQuotes && SleepingState == SleepingStates.Awake; } 
        }
        /// <summary>
        /// Set from UpdateData; a change recomputes the native button groups because limit
        /// visibility depends on having prices.
        /// </summary>
        protected bool AreNativePricesNotEmpty
        {
            get
            {
                return _areNativePricesNotEmpty;
            }
            set
            {
                if (_areNativePricesNotEmpty != value)
                {
                    _areNativePricesNotEmpty = value;
                    adjustNativeButtonsDisabling();
                }
            }
        }
        /// <summary>
        /// Set from UpdateData; a change recomputes the synthetic groups, since both market
        /// disability and limit visibility depend on it.
        /// </summary>
        protected bool AreSyntheticPricesNotEmpty
        {
            get
            {
                return _areSyntheticPricesNotEmpty;
            }
            set
            {
                if (_areSyntheticPricesNotEmpty != value)
                {
                    _areSyntheticPricesNotEmpty = value;
                    adjustSyntheticButtonsDisabling();
                }
            }
        }
        /// <summary>
        /// The dispatcher for SyntheticSellLMT is the synthetic ask dispatcher. Unless the entity
        /// is a mixed spread, a level is applied and that symbol is resolved, the market group is
        /// disabled and the limit group hidden. Otherwise the market group is disabled when prices
        /// are empty or market orders are not permitted, and the limit group shows only with
        /// prices, limit buttons not hidden and limit permission. For example, with only LimitOrder
        /// permitted and prices present, market is disabled and limit is shown unless hidden.
        /// </summary>
        private void adjustSyntheticButtonsDisabling()
        {
            var dispatcher = GetDispatcherForTradeOperation(TradeOperation.SyntheticSellLMT);
            if (!(_tradingEntity.InstrumentType == InstrumentTypes.MixedSpread &&
                _updateLevel != MarketDataSubscriptionLevel.None &&
                dispatcher.IsSymbolResolved))
            {
                SetButtonGroupDisability(TradeOperation.SyntheticMarket, true);
                SetButtonGroupVisibility(TradeOperation.SyntheticLimit, false);
            }
            else
            {
                // Masking keeps only the market-order bit, so the test against None asks whether
                // that one permission is granted.
                const TradingPermissions marketOrder = TradingPermissions.MarketOrder;
                var selectedPermissions = _tradingEntity.SyntheticQuoteDispatcher.TradingPermissions & marketOrder;
                SetButtonGroupDisability(TradeOperation.SyntheticMarket, !AreSyntheticPricesNotEmpty || selectedPermissions == TradingPermissions.None);

                const TradingPermissions limitOrder = TradingPermissions.LimitOrder;
                selectedPermissions = _tradingEntity.SyntheticQuoteDispatcher.TradingPermissions & limitOrder;
                SetButtonGroupVisibility(TradeOperation.SyntheticLimit, AreSyntheticPricesNotEmpty && !IsLimitButtonShallBeHidden && selectedPermissions != TradingPermissions.None);
            }
            // Whatever the branch, the limit group is left enabled, and market visibility follows
            // only IsMarketButtonShallBeHidden.
            SetButtonGroupDisability(TradeOperation.SyntheticLimit, false);
            SetButtonGroupVisibility(TradeOperation.SyntheticMarket, !IsMarketButtonShallBeHidden);
        }
        /// <summary>
        /// Works like the synthetic variant, with two differences: it checks the dispatcher that
        /// GetDispatcherForTradeOperation returns for Native, and native market disability depends
        /// only on the market-order permission, not on whether native prices are present.
        /// </summary>
        private void adjustNativeButtonsDisabling()
        {
            var dispatcher = GetDispatcherForTradeOperation(TradeOperation.Native);
            if (!(_tradingEntity.InstrumentType == InstrumentTypes.MixedSpread &&
                _updateLevel != MarketDataSubscriptionLevel.None &&
                dispatcher.IsSymbolResolved))
            {
                SetButtonGroupDisability(TradeOperation.NativeMarket, true);
                SetButtonGroupVisibility(TradeOperation.NativeLimit, false);
            }
            else
            {
                var selectedPermissions = _tradingEntity.NativeQuoteDispatcher.TradingPermissions & TradingPermissions.MarketOrder;
                SetButtonGroupDisability(TradeOperation.NativeMarket, selectedPermissions == TradingPermissions.None);

                selectedPermissions = _tradingEntity.NativeQuoteDispatcher.TradingPermissions & TradingPermissions.LimitOrder;
                SetButtonGroupVisibility(TradeOperation.NativeLimit,
                    AreNativePricesNotEmpty && !IsLimitButtonShallBeHidden && selectedPermissions != TradingPermissions.None);
            }
            SetButtonGroupDisability(TradeOperation.NativeLimit, false);
            SetButtonGroupVisibility(TradeOperation.NativeMarket, !IsMarketButtonShallBeHidden);
        }
        /// <summary>
        /// Tells whether the native side beats the synthetic side: a lower ask or a higher bid. An
        /// invalid native price loses, and an invalid synthetic price makes a valid native price
        /// win. A strictly better price wins outright. When DoubleUtility.Compare calls the prices
        /// equal, volume breaks the tie and the native side keeps the tie on equal volume. Example:
        /// native ask 101.5 with volume 10 against synthetic ask 101.5 with volume 12 returns
        /// false, so the synthetic ask is best.
        /// </summary>
        private bool calculateIsNativePriceBest(bool isAsk)
        {
            double nativePrice;
            double syntheticPrice;
            decimal nativeVolume;
            decimal syntheticVolume;
            bool isBestCondition;

            if (isAsk)
            {
                nativePrice = _nativePriceData.AskPrice;
                syntheticPrice = _syntheticPriceData.AskPrice;
                nativeVolume = _nativePriceData.AskVolume;
                syntheticVolume = _syntheticPriceData.AskVolume;
                isBestCondition = nativePrice < syntheticPrice;
            }
            else
            {
                nativePrice = _nativePriceData.BidPrice;
                syntheticPrice = _syntheticPriceData.BidPrice;
                nativeVolume = _nativePriceData.BidVolume;
                syntheticVolume = _syntheticPriceData.BidVolume;
                isBestCondition = nativePrice > syntheticPrice;
            }

            if (PriceVolumePair.IsInvalidPrice(nativePrice))
                return false;
            if (PriceVolumePair.IsInvalidPrice(syntheticPrice))
                return true;
            if (isBestCondition)
                return true;
            if (DoubleUtility.Compare(nativePrice, syntheticPrice) == 0)
            {
                // volume tie breaker
                if (nativeVolume == PriceVolumePair.InvalidVolume)
                    return false;
                if (syntheticVolume == PriceVolumePair.InvalidVolume)
                    return true;
                return (nativeVolume >= syntheticVolume);
            }
            return false;
        }
        /// <summary>
        /// Applies a level to both price data objects and records it. Outright entities are always
        /// treated as native-only whatever the display setting. The call is skipped when both the
        /// level and the effective display match what was last applied.
        /// </summary>
        private void changeSubscriptionLevel(MarketDataSubscriptionLevel updateLevel)
        {
            var pricedisplay = _currentPriceDisplayType;
            if (_tradingEntity.Type == TradingEntityType.OutrightPriceData)
            {
                pricedisplay = EPriceDisplay.NativePrices;
            }
            if (_updateLevel == updateLevel && _updatedPrices == pricedisplay)
                return;

            Log.Verbose("[SpreadNugget] {0} Changing subscription to updates {1}", getActiveSymbolInfo().Symbol, updateLevel);
            adjustSubscription(updateLevel, pricedisplay);
            // The fields must be stored before adjustButtonsDisabling and
            // updateSummaryOrdersPosition, because the button checks read _updateLevel and the
            // summary reads _updatedPrices.
            _updateLevel = updateLevel;
            _updatedPrices = pricedisplay;
            adjustButtonsDisabling();
            updateSummaryOrdersPosition();
        }
        /// <summary>
        /// Recomputes native then synthetic button groups; the call order does not matter because
        /// each side touches only its own groups.
        /// </summary>
        private void adjustButtonsDisabling()
        {
            adjustNativeButtonsDisabling();
            adjustSyntheticButtonsDisabling();
        }

        /// <summary>
        /// Each side-and-direction test matches four concrete regions (price, label, market button,
        /// price cell); best-price-mode regions match none of them, so callers convert those first.
        /// </summary>
        internal static bool IsNativeRegion(SpreadNuggetRegion region)
        {
            return IsNativeAskRegion(region) || IsNativeBidRegion(region);
        }
        internal static bool IsNativeAskRegion(SpreadNuggetRegion region)
        {
            return region == SpreadNuggetRegion.NativeAskPriceRegion ||
                   region == SpreadNuggetRegion.NativeAskLabelRegion ||
                   region == SpreadNuggetRegion.NativeMarketSellButtonRegion ||
                   region == SpreadNuggetRegion.NativeAskPriceCellRegion;
        }
        internal static bool IsNativeBidRegion(SpreadNuggetRegion region)
        {
            return region == SpreadNuggetRegion.NativeBidPriceRegion ||
                   region == SpreadNuggetRegion.NativeBidLabelRegion ||
                   region == SpreadNuggetRegion.NativeMarketBuyButtonRegion ||
                   region == SpreadNuggetRegion.NativeBidPriceCellRegion;
        }
        internal static bool IsSyntheticRegion(SpreadNuggetRegion region)
        {
            return IsSyntheticAskRegion(region) || IsSyntheticBidRegion(region);
        }
        internal static bool IsSyntheticAskRegion(SpreadNuggetRegion region)
        {
            return region == SpreadNuggetRegion.SyntheticAskPriceRegion ||
                   region == SpreadNuggetRegion.SyntheticAskLabelRegion ||
                   region == SpreadNuggetRegion.SyntheticMarketSellButtonRegion ||
                   region == SpreadNuggetRegion.SyntheticAskPriceCellRegion;
        }
        internal static bool IsSyntheticBidRegion(SpreadNuggetRegion region)
        {
            return region == SpreadNuggetRegion.SyntheticBidPriceRegion ||
                   region == SpreadNuggetRegion.SyntheticBidLabelRegion ||
                   region == SpreadNuggetRegion.SyntheticMarketBuyButtonRegion ||
                   region == SpreadNuggetRegion.SyntheticBidPriceCellRegion;
        }
        /// <summary>
        /// Maps each of the eight best-price-mode regions to its native or synthetic counterpart
        /// using the best flags computed in the last UpdateData; any other region, including
        /// already concrete ones, comes back unchanged. Example: with IsNativeAskBest false,
        /// MarketSellButtonRegionInBestPriceMode becomes SyntheticMarketSellButtonRegion.
        /// </summary>
        internal SpreadNuggetRegion ConvertFromBestToConcrete(SpreadNuggetRegion buttonRegion)
        {
            switch (buttonRegion)
            {
                case SpreadNuggetRegion.MarketSellButtonRegionInBestPriceMode:
                    {
                        return IsNativeAskBest ? SpreadNuggetRegion.NativeMarketSellButtonRegion : SpreadNuggetRegion.SyntheticMarketSellButtonRegion;
                    }
                case SpreadNuggetRegion.MarketBuyButtonRegionInBestPriceMode:
                    {
                        return IsNativeBidBest ? SpreadNuggetRegion.NativeMarketBuyButtonRegion : SpreadNuggetRegion.SyntheticMarketBuyButtonRegion;
                    }
                case SpreadNuggetRegion.AskLabelRegionInBestPriceMode:
                    {
                        return IsNativeAskBest ? SpreadNuggetRegion.NativeAskLabelRegion : SpreadNuggetRegion.SyntheticAskLabelRegion;
                    }
                case SpreadNuggetRegion.BidLabelRegionInBestPriceMode:
                    {
                        return IsNativeBidBest ? SpreadNuggetRegion.NativeBidLabelRegion : SpreadNuggetRegion.SyntheticBidLabelRegion;
                    }
                case SpreadNuggetRegion.AskPriceRegionInBestPriceMode:
                    {
                        return IsNativeAskBest ? SpreadNuggetRegion.NativeAskPriceRegion : SpreadNuggetRegion.SyntheticAskPriceRegion;
                    }
                case SpreadNuggetRegion.BidPriceRegionInBestPriceMode:
                    {
                        return IsNativeBidBest ? SpreadNuggetRegion.NativeBidPriceRegion : SpreadNuggetRegion.SyntheticBidPriceRegion;
                    }
                case SpreadNuggetRegion.AskPriceCellRegionInBestPriceMode:
                    {
                        return IsNativeAskBest ? SpreadNuggetRegion.NativeAskPriceCellRegion : SpreadNuggetRegion.SyntheticAskPriceCellRegion;
                    }
                case SpreadNuggetRegion.BidPriceCellRegionInBestPriceMode:
                    {
                        return IsNativeBidBest ? SpreadNuggetRegion.NativeBidPriceCellRegion : SpreadNuggetRegion.SyntheticBidPriceCellRegion;
                    }
                default:
                    {
                        return buttonRegion;
                    }
            }
        }
        /// <summary>
        /// The operation a click in the region places; best-price regions resolve to the best side.
        /// </summary>
        internal TradeOperation GetTradeOperation(SpreadNuggetRegion region)
        {
            return ButtonRegionInfo.getTradeOperation(ConvertFromBestToConcrete(region));
        }

        /// <summary>
        /// True when the region places an operation whose button is visible.
        /// </summary>
        internal bool IsTradeOperationAvailable(SpreadNuggetRegion region)
        {
            TradeOperation operation = GetTradeOperation(region);
            // A region with no operation counts as unavailable before visibility is consulted.
            return operation != TradeOperation.None && IsButtonVisible(operation);
        }

        /// <summary>
        /// An operation whose group was never set reads as hidden and, in IsButtonDisabled, as
        /// disabled, and the lookup stores that default.
        /// </summary>
        internal bool IsButtonVisible(TradeOperation buttonOperation)
        {
            return getButtonState(_isButtonGroupVisible, buttonOperation, false);
        }
        internal bool IsButtonDisabled(TradeOperation buttonOperation)
        {
            return getButtonState(_isButtonGroupDisabled, buttonOperation, true);
        }
        internal bool IsButtonVisibleAndDisabled(TradeOperation buttonOperation)
        {
            return IsButtonVisible(buttonOperation) && IsButtonDisabled(buttonOperation);
        }
        internal void SetButtonGroupVisibility(TradeOperation buttonGroup, bool newState)
        {
            // For market groups, visibility also decides whether that side's price data shows
            // volumes on its buttons; limit groups only update the dictionary.
            if (TradeOperationUtils.IsMarket(buttonGroup))
            {
                if (TradeOperationUtils.IsNative(buttonGroup))
                    _nativePriceData.AreVolumesDisplayedOnButtons = newState;
                else
                    _syntheticPriceData.AreVolumesDisplayedOnButtons = newState;
            }
            
            setButtonState(_isButtonGroupVisible, buttonGroup, newState);
        }
        internal void SetButtonGroupDisability(TradeOperation buttonGroup, bool newState)
        {
            setButtonState(_isButtonGroupDisabled, buttonGroup, newState);
        }
        /// <summary>
        /// False when quotes are not displayed or the view is not a SpreadNuggetViewBase; otherwise
        /// the style decides from the view's layout type and the trade-mode flag.
        /// </summary>
        internal static bool ShouldNuggetDisplayOrdersPosition(ISpreadNugget nugget, SpreadNuggetStyle spreadNuggetStyle, bool toAccountTradeMode)
        {
            if (!nugget.ShouldDisplayQuotes) return false;
            var spreadNuggetView = (nugget.View as SpreadNuggetViewBase);
            if (spreadNuggetView == null) return false;
            return spreadNuggetStyle.ShouldLayoutTypeDisplayOrdersPosition(spreadNuggetView.LayoutType, toAccountTradeMode);
        }
        /// <summary>
        /// True whenever the orders position is displayed in account trade mode. Otherwise it is
        /// true only in trade mode for an InterCommodity entity whose checked side (native when
        /// toCheckNative, else synthetic) has price or volume cell coloring on.
        /// </summary>
        internal static bool ShouldNuggetDisplayWorkingOrders(ISpreadNugget nugget, SpreadNuggetStyle spreadNuggetStyle, bool toCheckNative)
        {
            if (ShouldNuggetDisplayOrdersPosition(nugget, spreadNuggetStyle, true)) return true;

            var isNativeOn = (spreadNuggetStyle.IsNativePriceCellColored ||
                              spreadNuggetStyle.IsNativeVolumeCellColored);
            var isSyntheticOn = (spreadNuggetStyle.IsSyntheticPriceCellColored ||
                                 spreadNuggetStyle.IsSyntheticVolumeCellColored);
            var enable = (!toCheckNative && isSyntheticOn) || (toCheckNative && isNativeOn);
            if (spreadNuggetStyle.IsTradeModeOn && nugget.TradingEntity.Type == TradingEntityType.InterCommodity && enable) return true;
            return false;
        }
        /// <summary>
        /// Without a NetChangeBidAskPrice subscription every region is Normal. Only the two native
        /// price cells are classified, using the native price data's ask or bid value.
        /// </summary>
        internal NetChangeType GetNetChangeType(SpreadNuggetRegion region)
        {
            if (!_subscriptionLevel.IsSubscribedToLevel(MarketDataSubscriptionLevel.NetChangeBidAskPrice)) 
                return NetChangeType.Normal;
            
            switch (region)
            {
                case SpreadNuggetRegion.NativeAskPriceCellRegion:
                    return getNetChangeType(_nativePriceData.AskPrice);
                case SpreadNuggetRegion.NativeBidPriceCellRegion:
                    return getNetChangeType(_nativePriceData.BidPrice);
                default:
                    return NetChangeType.Normal; 
            }
        }

        #endregion Properties

        #region INugget implementers
        protected override INuggetView GetDefaultView()
        {
            return new SpreadNuggetView(this);
        }
        protected override INuggetStyle GetDefaultStyle()
        {
            return new SpreadNuggetStyle();
        }

        /// <summary>
        /// Prices are refreshed before anything reads them: the non-empty setters may recompute
        /// buttons, and the best flags and implied flags use the fresh values, and the summary
        /// position follows last.
        /// </summary>
        protected override void UpdateData()
        {
            _nativePriceData.UpdateData();
            AreNativePricesNotEmpty = _nativePriceData.ArePricesNotEmpty;
            _syntheticPriceData.UpdateData();
            AreSyntheticPricesNotEmpty = _syntheticPriceData.ArePricesNotEmpty;

            IsNativeAskBest = calculateIsNativePriceBest(true);
            IsNativeBidBest = calculateIsNativePriceBest(false);
            IsNativeBidVolumeImplied = _nativePriceData.AreBidImpliedExplicitAvailable && _nativePriceData.BidImpliedToCombinedtRatio == decimal.One;
            IsNativeAskVolumeImplied = _nativePriceData.AreAskImpliedExplicitAvailable && _nativePriceData.AskImpliedToCombinedRatio == decimal.One;

            updateSummaryOrdersPosition();
        }

        /// <summary>
        /// No metadata refresh is done here; metadata changes only mark the nugget dirty through
        /// tradingEntityMetadataChanged.
        /// </summary>
        protected override void UpdateMetaData()
        {
        }
        #endregion INugget implementers

        #region Private methods

        /// <summary>
        /// An invalid value is Normal, zero by DoubleUtility.Compare is Unchanged, and the sign
        /// picks the direction. Example: 0.25 gives ApproachingLimitUp and -0.25 gives
        /// ApproachingLimitDown.
        /// </summary>
        private static NetChangeType getNetChangeType(double netChange)
        {
            if (PriceVolumePair.IsInvalidPrice(netChange))
                return NetChangeType.Normal;

            if (DoubleUtility.Compare(netChange, 0.0) == 0)
                return NetChangeType.Unchanged;

            return netChange > 0 ? NetChangeType.ApproachingLimitUp : NetChangeType.ApproachingLimitDown;
        }
        /// <summary>
        /// The state must equal Sleeping exactly, so a nugget that is both Sleeping and
        /// ViewSleeping (value 3) leaves the calculation. A TradedVolume subscription is also
        /// required.
        /// </summary>
        private void adjustMaxTradedVolumeCalculationForSleepingState()
        {
            IsSleepingAndTakePartInMaxTradedVolumeCalculation = SleepingState == SleepingStates.Sleeping && _subscriptionLevel.IsSubscribedToLevel(MarketDataSubscriptionLevel.TradedVolume);
        }
        /// <summary>
        /// An invalid volume leaves the requested value as the calculator set it.
        /// </summary>
        private void nativeMaxTradedVolumeCalculator_ValueRequested(object sender, ValueRequestedEventArgs e)
        {
            if (_nativePriceData.TradedVolume != PriceVolumePair.InvalidVolume)
                e.Value = _nativePriceData.TradedVolume;
        }
        private void setButtonState<ButtonStateType>(IDictionary<TradeOperation, ButtonStateType> buttonStateDictionary, TradeOperation buttonOperation, ButtonStateType newButtonState)
        {
            // SetDirty is called only when setValue reports a new or changed state.
            var newStateIntroduced = setValue(buttonStateDictionary, buttonOperation, newButtonState);
            if (newStateIntroduced)
                SetDirty(DirtyFlags.None);
        }
        /// <summary>
        /// Every handler attached here is detached in Dispose. The price label is shown for every
        /// instrument type except Carry and FuturesCarry.
        /// </summary>
        private void setTradingEntity(ITradingEntity tradingEntity)
        {
            _tradingEntity = tradingEntity;
            _tradingEntity.MetadataChanged += tradingEntityMetadataChanged;
            _tradingEntity.SymbolsResolutionFinished += onSymbolsResolutionFinished;

            _tradingEntity.NativeQuoteDispatcher.TradingPermissionsChanged += tradingNativeEnablementChanged;
            _tradingEntity.SyntheticQuoteDispatcher.TradingPermissionsChanged += tradingSyntheticEnablementChanged;
            IsPriceLabelShown = (_tradingEntity.InstrumentType != InstrumentTypes.Carry && _tradingEntity.InstrumentType != InstrumentTypes.FuturesCarry);
        }
        /// <summary>
        /// The sleeping-calculation flag is updated first, since it depends on the current sleeping
        /// state and requested level. When subscribing is allowed, the requested level is reapplied
        /// (changeSubscriptionLevel skips it if unchanged), mixed spreads show volumes only with a
        /// DomVolume subscription, and data is marked dirty. When it is not allowed, the level
        /// drops to None only if unsubscribeIfNotAllowed is true; onVisibilityChanged passes false,
        /// so a hidden nugget keeps its data until the sleep timeout sets Sleeping.
        /// </summary>
        private void adjustSubscription(bool unsubscribeIfNotAllowed)
        {
            adjustMaxTradedVolumeCalculationForSleepingState();
            if (IsSubscriptionAllowed)
            {
                changeSubscriptionLevel(_subscriptionLevel);
                if (_tradingEntity.InstrumentType == InstrumentTypes.MixedSpread)
                    IsVolumeShown = _subscriptionLevel.IsSubscribedToLevel(MarketDataSubscriptionLevel.DomVolume);
                SetDirty(DirtyFlags.Data);
            }
            else
            {
                if (unsubscribeIfNotAllowed)
                    changeSubscriptionLevel(MarketDataSubscriptionLevel.None);
            }
        }
        private void setSleepingStateFlag(SleepingStates sleepingStateFlag, bool toAddFlag)
        {
            // Goes through the SleepingState property so every flag change takes the lock and
            // re-evaluates the subscription. Example: ViewSleeping plus Sleeping gives 3, and
            // clearing Sleeping again gives ViewSleeping.
            if (toAddFlag) SleepingState |= sleepingStateFlag;
            else SleepingState &= ~sleepingStateFlag;
        }
        /// <summary>
        /// None clears both sides. Otherwise the synthetic side gets the level without Ticks unless
        /// only native prices are shown, and the native side gets the level without ImpliedTicks
        /// unless only synthetic prices are shown. Example: with BothPrices both sides subscribe,
        /// each missing its excluded bit; with NativePrices the synthetic side is set to None.
        /// </summary>
        private void adjustSubscription(MarketDataSubscriptionLevel updateLevel, EPriceDisplay updatedPrices)
        {
            if (updateLevel == MarketDataSubscriptionLevel.None)
            {
                _nativePriceData.AdjustSubscription(MarketDataSubscriptionLevel.None);
                _syntheticPriceData.AdjustSubscription(MarketDataSubscriptionLevel.None);
                return;
            }
            
            if (updatedPrices != EPriceDisplay.NativePrices)
            {
                var stateSyntheticLevel = updateLevel & ~MarketDataSubscriptionLevel.Ticks;
                _syntheticPriceData.AdjustSubscription(stateSyntheticLevel);
            }
            else
            {
                _syntheticPriceData.AdjustSubscription(MarketDataSubscriptionLevel.None);
            }

            if (updatedPrices != EPriceDisplay.SyntheticPrices)
            {
                var stateNativeLevel = updateLevel & ~MarketDataSubscriptionLevel.ImpliedTicks;
                _nativePriceData.AdjustSubscription(stateNativeLevel);
            }
            else
            {
                _nativePriceData.AdjustSubscription(MarketDataSubscriptionLevel.None);
            }
        }

        /// <summary>
        /// Runs on the UI thread through tradingNativeEnablementChanged, because permissions can
        /// change on another thread.
        /// </summary>
        private void handleNativeTradingEnablementChanged()
        {
            adjustNativeButtonsDisabling();
            SetDirty(DirtyFlags.None);
        }
        private void handleSyntheticTradingEnablementChanged()
        {
            adjustSyntheticButtonsDisabling();
            SetDirty(DirtyFlags.None);
        }
        /// <summary>
        /// Queued from the Visible setter through BeginInvoke, so it can arrive after disposal,
        /// which the first check ignores. Becoming visible clears the Sleeping flag, whose setter
        /// resubscribes, then marks everything dirty. Becoming hidden starts the stopwatch, which
        /// the setter had just reset, so the sleep timeout counts from this moment.
        /// </summary>
        private void onVisibilityChanged(bool isVisible)
        {
            if (IsDisposed) return;
            adjustSubscription(false);
            if (isVisible)
            {
                setSleepingStateFlag(SleepingStates.Sleeping, false);
                SetDirty(DirtyFlags.All);
            }
            else
            {
                _invisibleStateStopwatch.Start();
            }
        }

        #endregion

        #region Event handlers
        private void priceData_PriceChanged(object sender, EventArgs e)
        {
            SetDirty(DirtyFlags.Data);
        }
        private void tradingEntityMetadataChanged(object sender, EventArgs e)
        {
            SetDirty(DirtyFlags.MetaData);
        }
        private void onSymbolsResolutionFinished(object sender, EventArgs e)
        {
            adjustButtonsDisabling();
        }
        private void tradingNativeEnablementChanged(object sender, EventArgs e)
        {
            // The handler is queued through the sync object instead of running on the raising
            // thread.
            EventsHelper.MarshallToThread(SyncInvoke, new ThreadStart(handleNativeTradingEnablementChanged));
        }
        private void tradingSyntheticEnablementChanged(object sender, EventArgs e)
        {
            EventsHelper.MarshallToThread(SyncInvoke, new ThreadStart(handleSyntheticTradingEnablementChanged));
        }
        #endregion Event handlers

        #region IDisposable Members
        /// <summary>
        /// The max-traded-volume participation is ended first, because it reads the native price
        /// data and calculator. Then every event is detached, the subscription drops to None and
        /// the trading-data subscription is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IsSleepingAndTakePartInMaxTradedVolumeCalculation = false;
                _tradingEntity.MetadataChanged -= tradingEntityMetadataChanged;
                _tradingEntity.SymbolsResolutionFinished -= onSymbolsResolutionFinished;
                _nativePriceData.DataChanged -= priceData_PriceChanged;
                _syntheticPriceData.DataChanged -= priceData_PriceChanged;

                _tradingEntity.NativeQuoteDispatcher.TradingPermissionsChanged -= tradingNativeEnablementChanged;
                _tradingEntity.SyntheticQuoteDispatcher.TradingPermissionsChanged -= tradingSyntheticEnablementChanged;
                changeSubscriptionLevel(MarketDataSubscriptionLevel.None);
                UnsubscribeFromTradingData();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Flags
        /// <summary>
        /// The members take the implicit values 0, 1 and 2, so Awake means no flag is set and the
        /// two sleeping reasons can be combined.
        /// </summary>
        [Flags]
        internal enum SleepingStates
        {
            Awake,
            Sleeping,
            ViewSleeping
        };
        #endregion Flags

        public event EventHandler<TradeEventArgs> Trade;
        public event EventHandler<EventArgs> WorkingOrdersChanged;

        /// <summary>
        /// Keeps SubscribeOnTradingData and UnsubscribeFromTradingData idempotent.
        /// </summary>
        private bool _isSubscribedOnTradingData;

        public string DisplayName
        {
            get { return _displayName; }
        }
        public string DisplayNameHighlightedPart
        {
            get { return _displayNameHighlightedPart; }
        }
        public ITradingEntity TradingEntity
        {
            get { return _tradingEntity; }
        }

        /// <summary>
        /// Uses the region stored on the last mouse down, which is already concrete, so the
        /// conversion leaves it unchanged. A region with no side or dispatcher throws
        /// InvalidOperationException from getOrderSide or getTradingDataDispatcher; it is logged
        /// and an empty list is returned.
        /// </summary>
        public IList<IOrderState> GetWorkingOrders()
        {
            try
            {
                var concreteRegion = ConvertFromBestToConcrete(_mouseClickedRegion);
                var orderSide = getOrderSide(concreteRegion);
                return getTradingDataDispatcher(concreteRegion).GetWorkingOrders(orderSide);
            }
            catch (InvalidOperationException ex)
            {
                Log.Error("[SpreadNugget.GetWorkingOrders] Failed to get working orders.", ex);
                return new List<IOrderState>(0); 
            }
        }
        public string GetOrderPrice(IOrderState order)
        {
            try
            {
                var orderPrice = getOrderPrice(order);
                // Market and unsupported orders give an invalid price and therefore an empty
                // string, without consulting a dispatcher.
                if (PriceVolumePair.IsInvalidPrice(orderPrice)) return string.Empty;
                var concreteRegion = ConvertFromBestToConcrete(_mouseClickedRegion);
                return getTradingDataDispatcher(concreteRegion).FormatPrice(orderPrice);
            }
            catch (InvalidOperationException ex)
            {
                Log.Error("[SpreadNugget.GetOrderPrice] Failed to get order price.", ex);
                return string.Empty;
            }
        }
        /// <summary>
        /// Formats through the trading data dispatcher of the last clicked region; if that region
        /// has no dispatcher, the logged failure yields an empty string.
        /// </summary>
        public string FormatOrderSize(decimal orderSize, ushort maxLength)
        {
            try
            {
                var concreteRegion = ConvertFromBestToConcrete(_mouseClickedRegion);
                return getTradingDataDispatcher(concreteRegion).FormatOrderSize(orderSize, maxLength);
            }
            catch (InvalidOperationException ex)
            {
                Log.Error("[SpreadNugget.FormatOrderSize] Failed to format order size.", ex);
            }
            return string.Empty;
        }
        public IEnumerable<PositionQuantityData> GetPositionSizes()
        {
            try
            {
                var concreteRegion = ConvertFromBestToConcrete(_mouseClickedRegion);
                return getTradingDataDispatcher(concreteRegion).GetPositionSizes();
            }
            catch (InvalidOperationException ex)
            {
                Log.Error("[SpreadNugget.GetPositionSizes] Failed to get position size.", ex);
                // On failure the caller gets one empty entry instead of an empty sequence.
                return new List<PositionQuantityData> { PositionQuantityData.Empty };
            }
        }
        /// <summary>
        /// Steps from the clicked side's current quote: ask-side regions start from the
        /// dispatcher's AskPrice and bid-side regions from its BidPrice. Any failure, including a
        /// region with neither side, returns the formatted input unchanged.
        /// </summary>
        public string GetPriceAtDistanceFromCurrent(string formattedCurrentPrice, int priceDeltaInDistanceSteps)
        {
            try
            {
                var concreteRegion = ConvertFromBestToConcrete(_mouseClickedRegion);
                var activeDispatcher = getDispatcherByRegion(concreteRegion, false);
                if (activeDispatcher == null) throw new InvalidOperationException(string.Format("Invalid quoteDispatcher. Region {0}.", concreteRegion));

                var tradingDataDispatcher = getTradingDataDispatcher(concreteRegion);
                if (IsNativeAskRegion(concreteRegion) || IsSyntheticAskRegion(concreteRegion))
                {
                    var price = activeDispatcher.AskPrice;
                    return tradingDataDispatcher.GetPriceAtDistanceFromCurrent(price, formattedCurrentPrice, priceDeltaInDistanceSteps);
                }
                if (IsNativeBidRegion(concreteRegion) || IsSyntheticBidRegion(concreteRegion))
                {
                    var price = activeDispatcher.BidPrice;
                    return tradingDataDispatcher.GetPriceAtDistanceFromCurrent(price, formattedCurrentPrice, priceDeltaInDistanceSteps);
                }
                throw new InvalidOperationException(string.Format("Invalid concrete region {0}.", concreteRegion));
            }
            catch (InvalidOperationException ex)
            {
                Log.Error("[SpreadNugget.GetPriceAtDistanceFromCurrent] Failed to get price.", ex);
                return formattedCurrentPrice;
            }
        }
        public double? UnformatPrice(string formattedPrice)
        {
            try
            {
                var concreteRegion = ConvertFromBestToConcrete(_mouseClickedRegion);
                return getTradingDataDispatcher(concreteRegion).UnformatPrice(formattedPrice);
            }
            catch (InvalidOperationException ex)
            {
                Log.Error("[SpreadNugget.UnformatPrice] Failed to unformat price.", ex);
                // Null tells the caller the text could not be parsed for the clicked region.
                return null;
            }
        }

        #region ISpreadNugget implementers

        bool ISpreadNugget.IsDisabled
        {
            get
            {
                return IsDisabled;
            }

            set
            {
                lock (_syncRoot)
                {
                    if (IsDisabled != value)
                    {
                        // On re-enabling, the hover region is cleared while still disabled, so
                        // stale hover state does not survive the switch.
                        if (!value) MouseOverRegion = SpreadNuggetRegion.OutsideRegion;
                        IsDisabled = value;
                        // Disabling makes subscription disallowed, so passing true drops the level
                        // to None.
                        adjustSubscription(true);
                    }
                }
            }
        }
        void ISpreadNugget.SleepIfInvisibilityTimeoutExceeded(TimeSpan invisibilitySleepingTimeout)
        {
            // Sleeps only a nugget that is hidden, fully Awake and hidden for at least the
            // timeout; setting the flag then unsubscribes through the SleepingState setter.
            if (!Visible && SleepingState == SleepingStates.Awake && _invisibleStateStopwatch.Elapsed >= invisibilitySleepingTimeout)
            {
                setSleepingStateFlag(SleepingStates.Sleeping, true);
            }
        }
        void ISpreadNugget.OnViewSleepingStateChanged(bool isViewSleeping)
        {
            // The view's own sleeping state is tracked as a separate flag, so either reason alone
            // blocks subscription.
            setSleepingStateFlag(SleepingStates.ViewSleeping, isViewSleeping);
        }
        
        public bool ShouldDisplayQuotes
        {
            get
            {
                return _shouldDisplayQuotes;
            }

            set
            {
                lock (_syncRoot)
                {
                    if (_shouldDisplayQuotes != value)
                    {
                        _shouldDisplayQuotes = value;
                        // The subscription is adjusted before marking dirty; hiding quotes marks
                        // dirty with no data flag because there is nothing to refresh.
                        adjustSubscription(true);
                        if (value) SetDirty(DirtyFlags.Data);
                        else SetDirty(DirtyFlags.None);
                    }
                }
            }
        }

        bool INugget.Visible
        {
            get
            {
                return Visible;
            }

            set
            {
                lock (_syncRoot)
                {
                    if (Visible != value)
                    {
                        // The stopwatch is reset on every change, and the subscription work is
                        // queued to the sync object's thread instead of running inside the lock.
                        _invisibleStateStopwatch.Reset();
                        Visible = value;
                        SyncInvoke.BeginInvoke(new Action<bool>(onVisibilityChanged), new object[] { value });
                    }
                }
            }
        }

        public MarketDataSubscriptionLevel SubscriptionLevel
        {
            get
            {
                return _subscriptionLevel;
            }

            // A change reapplies the subscription; unsubscribeIfNotAllowed is true, so a
            // disallowed nugget ends at None.
            set
            {
                lock (_syncRoot)
                {
                    if (_subscriptionLevel != value)
                    {
                        _subscriptionLevel = value;
                        adjustSubscription(true);
                    }
                }
            }
        }
        /// <summary>
        /// The entity is put into trading mode before each trading data dispatcher is hooked and
        /// subscribed, and the flag is set last.
        /// </summary>
        public void SubscribeOnTradingData()
        {
            if (_isSubscribedOnTradingData)
                return;

            _tradingEntity.SetTradingMode();

            _tradingEntity.NativeTradingDataDispatcher.WorkingOrdersChanged += onWorkingOrdersChanged;
            _tradingEntity.NativeTradingDataDispatcher.Subscribe();

            _tradingEntity.SyntheticTradingDataDispatcher.WorkingOrdersChanged += onWorkingOrdersChanged;
            _tradingEntity.SyntheticTradingDataDispatcher.Subscribe();

            _isSubscribedOnTradingData = true;
        }
        public void UnsubscribeFromTradingData()
        {
            if (!_isSubscribedOnTradingData)
                return;
            // The flag is cleared first, then the steps of SubscribeOnTradingData run in reverse.
            _isSubscribedOnTradingData = false;

            _tradingEntity.ResetTradingMode();
            _tradingEntity.NativeTradingDataDispatcher.Unsubscribe();
            _tradingEntity.NativeTradingDataDispatcher.WorkingOrdersChanged -= onWorkingOrdersChanged;

            _tradingEntity.SyntheticTradingDataDispatcher.Unsubscribe();
            _tradingEntity.SyntheticTradingDataDispatcher.WorkingOrdersChanged -= onWorkingOrdersChanged;
        }

        EPriceDisplay ISpreadNugget.NuggetDisplayType
        {
            get { return _currentPriceDisplayType; }
            // A change reapplies the subscription, since the display decides which side subscribes
            // and which levels it gets.
            set
            {
                if (_currentPriceDisplayType != value)
                {
                    _currentPriceDisplayType = value;
                    adjustSubscription(true);
                }
            }
        }

        /// <summary>
        /// Changing either hiding flag recomputes both sides' button groups, because limit
        /// visibility and market visibility both depend on these flags.
        /// </summary>
        public bool IsLimitButtonShallBeHidden
        {
            get { return _isLimitButtonsShallBeHidden; }
            set
            {
                if (_isLimitButtonsShallBeHidden != value)
                {
                    _isLimitButtonsShallBeHidden = value;
                    adjustButtonsDisabling();
                    SetDirty(DirtyFlags.None);
                }
            }
        }
        public bool IsMarketButtonShallBeHidden
        {
            get { return _isMarketButtonsShallBeHidden; }
            set
            {
                if (_isMarketButtonsShallBeHidden != value)
                {
                    _isMarketButtonsShallBeHidden = value;
                    adjustButtonsDisabling();
                    SetDirty(DirtyFlags.None);
                }
            }
        }

        /// <summary>
        /// Tells whether the hovered region should be highlighted for working orders. Market
        /// buttons follow the volume-cell coloring and price cells follow the price-cell coloring
        /// of their side, and each of these is also true whenever the orders position is displayed.
        /// It is false when the region's working orders are unknown or empty.
        /// </summary>
        public bool IsWorkingOrderDisplayedInHighlightedMouseOverRegion(SpreadNuggetStyle spreadNuggetStyle)
        {
            var colorNativeButtons = shouldDisplayWorkingOrderInRegion(spreadNuggetStyle, spreadNuggetStyle.IsNativeVolumeCellColored);
            var colorSyntheticButtons = shouldDisplayWorkingOrderInRegion(spreadNuggetStyle, spreadNuggetStyle.IsSyntheticVolumeCellColored);
            var colorNativeCell = shouldDisplayWorkingOrderInRegion(spreadNuggetStyle, spreadNuggetStyle.IsNativePriceCellColored);
            var colorSyntheticCell = shouldDisplayWorkingOrderInRegion(spreadNuggetStyle, spreadNuggetStyle.IsSyntheticPriceCellColored);

            var concreteRegion = ConvertFromBestToConcrete(MouseOverRegion);

            var state = GetWorkingOrdersState(concreteRegion);
            if (state == WorkingOrdersState.Unknown || state == WorkingOrdersState.Empty) return false;

            if (colorNativeButtons &&
                (concreteRegion == SpreadNuggetRegion.NativeMarketBuyButtonRegion || concreteRegion == SpreadNuggetRegion.NativeMarketSellButtonRegion)) return true;
            if (colorSyntheticButtons &&
                (concreteRegion == SpreadNuggetRegion.SyntheticMarketBuyButtonRegion || concreteRegion == SpreadNuggetRegion.SyntheticMarketSellButtonRegion)) return true;
            if (colorNativeCell &&
                (concreteRegion == SpreadNuggetRegion.NativeBidPriceCellRegion || concreteRegion == SpreadNuggetRegion.NativeAskPriceCellRegion)) return true;
            if (colorSyntheticCell &&
                (concreteRegion == SpreadNuggetRegion.SyntheticBidPriceCellRegion || concreteRegion == SpreadNuggetRegion.SyntheticAskPriceCellRegion)) return true;

            return false;
        }

        string ISpreadNugget.ActiveSymbol
        {
            get
            {
                // Resolved from the hovered region, or the last clicked region when the mouse is
                // outside; a disabled nugget gives the empty info.
                return getActiveSymbolInfo().Symbol;
            }
        }

        bool ISpreadNugget.IsSymbolResolved
        {
            get
            {
                return getActiveSymbolInfo().IsSymbolResolved;
            }
        }

        SymbolPriceInfo ISpreadNugget.ActiveSymbolPriceInfo
        {
            get
            {
                return getActiveSymbolInfo();
            }
        }

        /// <summary>
        /// Expects a concrete region: sell buttons and ask cells read sell orders, buy buttons and
        /// bid cells read buy orders. Every other region, including best-price-mode regions, price
        /// regions and labels, is Unknown.
        /// </summary>
        public WorkingOrdersState GetWorkingOrdersState(SpreadNuggetRegion concreteRegion)
        {
            switch (concreteRegion)
            {
                case SpreadNuggetRegion.SyntheticMarketSellButtonRegion:
                case SpreadNuggetRegion.SyntheticAskPriceCellRegion:
                    return _syntheticPriceData.WorkingSellOrdersData.State;
                case SpreadNuggetRegion.SyntheticMarketBuyButtonRegion:
                case SpreadNuggetRegion.SyntheticBidPriceCellRegion:
                    return _syntheticPriceData.WorkingBuyOrdersData.State;

                case SpreadNuggetRegion.NativeMarketBuyButtonRegion:
                case SpreadNuggetRegion.NativeBidPriceCellRegion:
                    return _nativePriceData.WorkingBuyOrdersData.State;
                case SpreadNuggetRegion.NativeMarketSellButtonRegion:
                case SpreadNuggetRegion.NativeAskPriceCellRegion:
                    return _nativePriceData.WorkingSellOrdersData.State;

                default:
                    return WorkingOrdersState.Unknown;
            }
        }

        /// <summary>
        /// Moves are ignored while disabled or without event data.
        /// </summary>
        void ISpreadNugget.OnMouseMove(MouseEventArgs e)
        {
            if (isIgnored(e))
                return;

            SpreadNuggetRegion newLocation = _view.GetRegion(e.Location);
            if (MouseOverRegion != newLocation)
            {
                MouseOverRegion = newLocation;
            }
        }
        void ISpreadNugget.ResetMouseState()
        {
            // A disabled nugget keeps its hover state, which the IsDisabled setter clears when
            // re-enabling.
            if (IsDisabled)
                return;

            MouseOverRegion = SpreadNuggetRegion.OutsideRegion;
            SetDirty(DirtyFlags.None);
        }
        /// <summary>
        /// A left press sets the pressed state even when disabled. A single left click on a valid,
        /// enabled button region raises a trade. The hovered region is then stored as concrete for
        /// later order queries, for any button; an ignored left press returns before that, so the
        /// stored region keeps its old value.
        /// </summary>
        void ISpreadNugget.OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                IsRegionPressed = true;

                if (isIgnored(e))
                    return;

                if (e.Button == MouseButtons.Left && e.Clicks == 1 && IsRegionPressed)
                {
                    // CalcInfo resolves the hovered region, best-price mode included, into an
                    // operation plus validity and disability.
                    var regionInfo = ButtonRegionInfo.CalcInfo(this, MouseOverRegion);
                    if (regionInfo.IsValid && !regionInfo.IsDisabled)
                        OnTrade(regionInfo.TradeOperation);
                }
            }
            _mouseClickedRegion = ConvertFromBestToConcrete(MouseOverRegion);
        }
        void ISpreadNugget.OnMouseUp(MouseEventArgs e)
        {
            IsRegionPressed = false;
        }
        /// <summary>
        /// The tooltip is cleared first, so every early return leaves an empty one. The
        /// traded-volume bar shows the native description, the inside region shows the active
        /// side's description plus positions, a valid button gets an order line, and other regions
        /// get their dispatcher description. Native market buttons may add an implied and explicit
        /// volume line, and position details are appended last.
        /// </summary>
        public void OnTooltipPopup(ToolTipPopupEventArgs e, decimal quantity)
        {
            e.LineColors = null;
            e.Text = string.Empty;

            if (_isDisabled) return;
            if (MouseOverRegion == SpreadNuggetRegion.TradedVolumeBarRegion)
            {
                e.Text = getNativeDispatcher().Description;
                return;
            }

            var concreteRegion = ConvertFromBestToConcrete(MouseOverRegion);
            if (concreteRegion == SpreadNuggetRegion.OutsideRegion) return;
            if (concreteRegion == SpreadNuggetRegion.InsideRegion)
            {
                // checkDataPresence is true here, so a synthetic display with no synthetic prices
                // falls back to the native dispatcher.
                e.Text = getActiveDispatcher(true).Description;
                addPositionInfo(e, concreteRegion);
                return;
            }
            
            var regionDispatcher = getDispatcherByRegion(concreteRegion, false);
            var buttonRegionInfo = ButtonRegionInfo.CalcInfo(this, MouseOverRegion);
            if (buttonRegionInfo.IsValid)
            {
                createButtonToolTip(e, buttonRegionInfo.TradeOperation, quantity);
            }
            else
            {
                e.Text = regionDispatcher.Description;
            }

            // Only native market buttons get the volume split; sell buttons use the ask values and
            // buy buttons the bid values.
            if (buttonRegionInfo.TradeOperation != TradeOperation.None &&
                TradeOperationUtils.IsNative(buttonRegionInfo.TradeOperation) && 
                TradeOperationUtils.IsMarket(buttonRegionInfo.TradeOperation))
            {
                bool impliedExplicitAvailable;
                string impliedVolume, explicitVolume;
                if (TradeOperationUtils.IsSell(buttonRegionInfo.TradeOperation))
                {
                    impliedExplicitAvailable = _nativePriceData.AreAskImpliedExplicitAvailable;
                    impliedVolume = _nativePriceData.ImpliedAskVolumeString;
                    explicitVolume = _nativePriceData.ExplicitAskVolumeString;
                }
                else
                {
                    impliedExplicitAvailable = _nativePriceData.AreBidImpliedExplicitAvailable;
                    impliedVolume = _nativePriceData.ImpliedBidVolumeString;
                    explicitVolume = _nativePriceData.ExplicitBidVolumeString;
                }
                if (impliedExplicitAvailable)
                {
                    // Example: "B 5 ABC @ MKT" becomes "B 5 ABC @ MKT" followed by a new line with
                    // "Implied (3), Explicit (2)".
                    e.Text = string.Format("{0}{1}Implied ({2}), Explicit ({3})", e.Text, Environment.NewLine, impliedVolume, explicitVolume);
                }
            }
            
            addPositionInfo(e, concreteRegion);
        }
        /// <summary>
        /// Appends either the orders position or the buy and sell working-order lines to a
        /// non-empty tooltip, the position taking precedence. With no specific price data (inside
        /// region showing both sides, or any region without a side) the summary position is used. A
        /// null entry marks a separator that becomes underscores as wide as the longest line.
        /// Example: lines "Desc" and "Pos 12 long" get a separator of 11 underscores.
        /// </summary>
        private void addPositionInfo(ToolTipPopupEventArgs e, SpreadNuggetRegion concreteRegion)
        {
            if (string.IsNullOrEmpty(e.Text)) return;

            var spreadNuggetStyle = (Style as SpreadNuggetStyle);
            if (spreadNuggetStyle == null) return;

            var shouldDisplayOrdersPosition = ShouldNuggetDisplayOrdersPosition(this, spreadNuggetStyle, true);
            var priceData = getPriceData(concreteRegion);
            // Working orders need a concrete side; the native flag picks which side's coloring
            // rules apply.
            var shouldDisplayWorkingOrders = (priceData != null && ShouldNuggetDisplayWorkingOrders(this, spreadNuggetStyle, priceData == _nativePriceData));
            if (!shouldDisplayOrdersPosition && !shouldDisplayWorkingOrders) return;

            var allLines = new List<string>(e.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            var descriptionLinesCount = allLines.Count;

            var orderPosition = priceData == null ? SummaryOrdersPosition : priceData.OrdersPosition;
            if (shouldDisplayOrdersPosition && orderPosition.PositionType != OrdersPositionType.Unknown)
            {
                var orderPositionLines = orderPosition.BuildToolTip();
                if (orderPositionLines.Count > 0)
                {
                    // Null is a separator marker, filled in with underscores once the widest line
                    // is known.
                    allLines.Add(null);
                    allLines.AddRange(orderPositionLines);
                }
            }
            else if (shouldDisplayWorkingOrders)
            {
                var quoteDispatcher = getDispatcherByRegion(concreteRegion, false);
                allLines.Add(priceData.WorkingBuyOrdersData.GetDescriptionForTooltip(true, quoteDispatcher));
                allLines.Add(priceData.WorkingSellOrdersData.GetDescriptionForTooltip(false, quoteDispatcher));
            }

            if (allLines.Count == descriptionLinesCount) return; // nothing to append to the tooltip

            var maxLineLength = 0;
            // Null entries count as zero width, so the separator matches the widest real line.
            allLines.ForEach(line => maxLineLength = Math.Max(maxLineLength, Equals(line, null) ? 0 : line.Length));

            var emptyLineString = new string('_', maxLineLength);

            for (var lineIndex = 0; lineIndex < allLines.Count; lineIndex++)
            {
                if (Equals(allLines[lineIndex], null))
                    allLines[lineIndex] = emptyLineString;
            }

            e.HorizontalAlignment = HorizontalAlignment.Left;
            e.Text = string.Join(Environment.NewLine, allLines.ToArray());
        }
        /// <summary>
        /// A disabled button shows only the dispatcher description. Otherwise the colors come from
        /// the style by side, and the text reads side, size, launch symbol and price. Example: a
        /// synthetic limit sell for 10 reads "S 10 SYM @ 101.5 LMT", where the sell price shown is
        /// the ask. The size goes through FormatOrderSize, which uses the last clicked region's
        /// dispatcher and yields an empty size when that region has none.
        /// </summary>
        private void createButtonToolTip(ToolTipPopupEventArgs e, TradeOperation tradeOperation, decimal quantity)
        {
            bool native = TradeOperationUtils.IsNative(tradeOperation);
            if (IsButtonDisabled(tradeOperation))
            {
                e.Text = GetDispatcherForTradeOperation(tradeOperation).Description;
                return;
            }

            var isSell = TradeOperationUtils.IsSell(tradeOperation);

            var spreadNuggetStyle = (Style as SpreadNuggetStyle);
            if (spreadNuggetStyle != null)
            {
                if (isSell)
                {
                    e.LineColors = new[] { spreadNuggetStyle.SellButtonTooltipForeColor };
                    e.BackColor = spreadNuggetStyle.SellButtonTooltipBackColor;
                }
                else
                {
                    e.LineColors = new[] { spreadNuggetStyle.BuyButtonTooltipForeColor };
                    e.BackColor = spreadNuggetStyle.BuyButtonTooltipBackColor;
                }
            }

            var priceData = native ? _nativePriceData : _syntheticPriceData;

            string priceString, operation;
            if (isSell)
            {
                priceString = priceData.AskString;
                operation = "S";
            }
            else
            {
                priceString = priceData.BidString;
                operation = "B";
            }

            var launchSymbol = GetDispatcherForTradeOperation(tradeOperation).LaunchSymbol;

            string price;
            if (TradeOperationUtils.IsLimit(tradeOperation))
            {
                price = string.Format("{0} LMT", priceString);
            }
            else
            {
                price = "MKT";
            }

            e.Text = string.Format("{0} {1} {2} @ {3}",
                                  operation,
                                  FormatOrderSize(quantity, 15),
                                  launchSymbol,
                                  price);
        }
        /// <summary>
        /// Synthetic sells use the synthetic ask dispatcher and synthetic buys the bid dispatcher.
        /// Native operations, and any operation without a buy or sell flag, fall through to the
        /// native dispatcher, which can be the net-change one.
        /// </summary>
        protected IQuoteDispatcher GetDispatcherForTradeOperation(TradeOperation tradeOperation)
        {
            if (!TradeOperationUtils.IsNative(tradeOperation))
            {
                if (TradeOperationUtils.ContainsFlag(tradeOperation, TradeOperation.Sell))
                    return _syntheticPriceData.AskDispatcher;
                if (TradeOperationUtils.ContainsFlag(tradeOperation, TradeOperation.Buy))
                    return _syntheticPriceData.BidDispatcher;
            }
            return getNativeDispatcher();
        }
        /// <summary>
        /// Market trades carry the dispatcher's symbol and leg count; limit trades also carry a
        /// price, the ask for sells and the bid for buys on the chosen side. Operations that are
        /// neither market nor limit raise no event.
        /// </summary>
        protected void OnTrade(TradeOperation tradeOperation)
        {
            var currentQuoteDispatcher = GetDispatcherForTradeOperation(tradeOperation);

            TradeEventArgs args;
            if (TradeOperationUtils.IsMarket(tradeOperation))
            {
                args = new TradeEventArgs(tradeOperation, currentQuoteDispatcher.Symbol, currentQuoteDispatcher.LegsCount);
            }
            else if (TradeOperationUtils.IsLimit(tradeOperation))
            {
                double limitPrice;
                if (TradeOperationUtils.IsNative(tradeOperation))
                {
                    limitPrice = TradeOperationUtils.IsSell(tradeOperation) ? _nativePriceData.AskPrice : _nativePriceData.BidPrice;
                }
                else
                {
                    limitPrice = TradeOperationUtils.IsSell(tradeOperation) ? _syntheticPriceData.AskPrice : _syntheticPriceData.BidPrice;
                }
                args = new TradeEventArgs(tradeOperation, currentQuoteDispatcher.Symbol, limitPrice, currentQuoteDispatcher.LegsCount);
            }
            else
            {
                return;
            }
            EventsHelper.InvokeEventHandler(Trade, this, args);
        }
        /// <summary>
        /// Outright entities use only native data. InterCommodity entities follow the applied
        /// display, where both and best use both sides with native first. Any other entity type
        /// yields an empty list.
        /// </summary>
        private List<ISpreadNuggetPriceData> getActivePriceDataList()
        {
            var priceDataList = new List<ISpreadNuggetPriceData>();
            switch (_tradingEntity.Type)
            {
                case TradingEntityType.OutrightPriceData:
                    priceDataList.Add(_nativePriceData);
                    break;
                case TradingEntityType.InterCommodity:
                    switch (_updatedPrices)
                    {
                        case EPriceDisplay.NativePrices:
                            priceDataList.Add(_nativePriceData);
                            break;
                        case EPriceDisplay.SyntheticPrices:
                            priceDataList.Add(_syntheticPriceData);
                            break;
                        case EPriceDisplay.BothPrices:
                        case EPriceDisplay.BestPrices:
                            priceDataList.Add(_nativePriceData);
                            priceDataList.Add(_syntheticPriceData);
                            break;
                    }
                    break;
            }
            return priceDataList;
        }
        /// <summary>
        /// The inside region maps to a side only when exactly one price data is active; otherwise,
        /// like a region without a side, it gives null.
        /// </summary>
        private ISpreadNuggetPriceData getPriceData(SpreadNuggetRegion concreteRegion)
        {
            if (concreteRegion == SpreadNuggetRegion.InsideRegion)
            {
                var priceDataList = getActivePriceDataList();
                return priceDataList.Count == 1 ? priceDataList[0] : null;
            }
            if (IsSyntheticRegion(concreteRegion))
                return _syntheticPriceData;
            if (IsNativeRegion(concreteRegion))
                return _nativePriceData;
            return null;
        }

        #endregion ISpreadNugget

        #region Price data initialization, common properties

        private bool isIgnored(EventArgs e)
        {
            return (e == null) || IsDisabled;
        }
        /// <summary>
        /// Outright entities get net-change price data built with the net-change dispatcher. The
        /// synthetic side combines the synthetic and mixed dispatchers and uses the shared static
        /// calculator. Both DataChanged handlers are detached in Dispose.
        /// </summary>
        private void initializePriceData(IMaxValueCalculator nativeMaxTradedVolumeCalculator)
        {
            _nativeMaxTradedVolumeCalculator = nativeMaxTradedVolumeCalculator;
            
            if (_tradingEntity.Type == TradingEntityType.OutrightPriceData)
            {
                _nativePriceData = new SpreadNuggetNetChangePriceData(_tradingEntity.NativeQuoteDispatcher, _tradingEntity.NetChangeQuoteDispatcher, nativeMaxTradedVolumeCalculator);
            }
            else
            {
                _nativePriceData = new SpreadNuggetPriceData(_tradingEntity.NativeQuoteDispatcher, nativeMaxTradedVolumeCalculator);
            }

            _syntheticPriceData = new SpreadNuggetCompositePriceData(_tradingEntity.SyntheticQuoteDispatcher, _tradingEntity.MixedQuoteDispatcher, _syntheticMaxTradedVolumeCalculator);

            _nativePriceData.DataChanged += priceData_PriceChanged;
            _syntheticPriceData.DataChanged += priceData_PriceChanged;
            updateSummaryOrdersPosition();
        }
        /// <summary>
        /// No active data gives an unknown position, one uses its position as is, and two are
        /// combined, native first.
        /// </summary>
        private void updateSummaryOrdersPosition()
        {
            var activePriceDataList = getActivePriceDataList();
            if (activePriceDataList.Count <= 0)
                SummaryOrdersPosition = OrdersPositionData.UnknownPosition;
            else if (activePriceDataList.Count == 1)
                SummaryOrdersPosition = activePriceDataList[0].OrdersPosition;
            else
                SummaryOrdersPosition = OrdersPositionData.SummarizePositions(activePriceDataList[0].OrdersPosition, activePriceDataList[1].OrdersPosition);
        }
        private void onWorkingOrdersChanged(object sender, EventArgs e)
        {
            // Relays a change from either trading data dispatcher as this nugget's own event.
            EventsHelper.SafeInvoke(WorkingOrdersChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// A pending modification price takes precedence. Otherwise limit orders use the limit
        /// price, while stop and stop-limit orders use the stop price. Market and unsupported types
        /// give the invalid price, and only unsupported types are logged. The casts assume the
        /// placed order matches the reported type.
        /// </summary>
        private static double getOrderPrice(IOrderState orderState)
        {
            if (orderState.ModificationData != null)
            {
                if (orderState.ModificationData.Price.HasValue)
                    return orderState.ModificationData.Price.Value;
            }
            switch (orderState.Type)
            {
                case OrderType.Limit:
                    return ((LimitOrderPlacementData)(orderState.PlacedOrder)).LimitPrice;
                case OrderType.Stop:
                    return ((StopOrderPlacementData)(orderState.PlacedOrder)).StopPrice;
                case OrderType.Market:
                    return PriceVolumePair.InvalidPrice;
                case OrderType.StopLimit:
                    return ((StopLimitOrderPlacementData)(orderState.PlacedOrder)).StopPrice;
                default:
                    Log.Error("[SpreadNugget.GetOrderPrice] Unsupported order type: {0}.", orderState.Type);
                    return PriceVolumePair.InvalidPrice;
            }
        }
        /// <summary>
        /// Ask-side regions mean Sell and bid-side regions Buy. Any other region throws, which the
        /// public query methods catch and log.
        /// </summary>
        private static OrderSide getOrderSide(SpreadNuggetRegion concreteRegion)
        {
            switch (concreteRegion)
            {
                case SpreadNuggetRegion.SyntheticAskPriceRegion:
                case SpreadNuggetRegion.SyntheticAskLabelRegion:
                case SpreadNuggetRegion.NativeAskPriceRegion:
                case SpreadNuggetRegion.NativeAskLabelRegion:
                case SpreadNuggetRegion.SyntheticMarketSellButtonRegion:
                case SpreadNuggetRegion.NativeMarketSellButtonRegion:
                case SpreadNuggetRegion.SyntheticAskPriceCellRegion:
                case SpreadNuggetRegion.NativeAskPriceCellRegion:
                    return OrderSide.Sell;
                case SpreadNuggetRegion.SyntheticBidPriceRegion:
                case SpreadNuggetRegion.SyntheticBidLabelRegion:
                case SpreadNuggetRegion.NativeBidPriceRegion:
                case SpreadNuggetRegion.NativeBidLabelRegion:
                case SpreadNuggetRegion.SyntheticMarketBuyButtonRegion:
                case SpreadNuggetRegion.NativeMarketBuyButtonRegion:
                case SpreadNuggetRegion.SyntheticBidPriceCellRegion:
                case SpreadNuggetRegion.NativeBidPriceCellRegion:
                    return OrderSide.Buy;
                default:
                    throw new InvalidOperationException(string.Format("Invalid concrete region {0}.", concreteRegion));
            }
        }
        /// <summary>
        /// Throws for regions without a side; the public query methods catch this and return their
        /// fallback values.
        /// </summary>
        private ITradingDataDispatcher getTradingDataDispatcher(SpreadNuggetRegion concreteRegion)
        {
            if (IsNativeRegion(concreteRegion)) return _tradingEntity.NativeTradingDataDispatcher;
            if (IsSyntheticRegion(concreteRegion)) return _tradingEntity.SyntheticTradingDataDispatcher;
            throw new InvalidOperationException(string.Format("Invalid concrete region {0}.", concreteRegion));
        }
        /// <summary>
        /// Synthetic regions use the synthetic price data's ask or bid dispatcher, native regions
        /// the native dispatcher, and every other region (inside, outside, volume bar) the active
        /// dispatcher.
        /// </summary>
        private IQuoteDispatcher getDispatcherByRegion(SpreadNuggetRegion concreteRegion, bool checkDataPresence)
        {
            if (IsSyntheticAskRegion(concreteRegion)) return _syntheticPriceData.AskDispatcher;
            if (IsSyntheticBidRegion(concreteRegion)) return _syntheticPriceData.BidDispatcher;
            return IsNativeRegion(concreteRegion) ? getNativeDispatcher() : getActiveDispatcher(checkDataPresence);
        }
        /// <summary>
        /// Native is chosen for outright entities, a native display, or a best display where native
        /// wins both ask and bid. With checkDataPresence, a both or best display also falls back to
        /// native when both synthetic prices are invalid but a native price is valid. Everything
        /// else returns the entity's synthetic quote dispatcher. Example: BothPrices, synthetic ask
        /// and bid invalid, native bid 99.5 valid: native is returned.
        /// </summary>
        private IQuoteDispatcher getActiveDispatcher(bool checkDataPresence)
        {
            if (_tradingEntity.Type == TradingEntityType.OutrightPriceData)
                return getNativeDispatcher();
            if (_currentPriceDisplayType == EPriceDisplay.NativePrices)
                return getNativeDispatcher();
            if (_currentPriceDisplayType == EPriceDisplay.BestPrices)
                if ((IsNativeAskBest == true) && (IsNativeBidBest == true))
                    return getNativeDispatcher();

            if (checkDataPresence)
                if ((_currentPriceDisplayType == EPriceDisplay.BothPrices) || (_currentPriceDisplayType == EPriceDisplay.BestPrices))
                {
                    var synthAskPriceIsNull = PriceVolumePair.IsInvalidPrice(_syntheticPriceData.AskPrice);
                    var synthBidPriceIsNull = PriceVolumePair.IsInvalidPrice(_syntheticPriceData.BidPrice);
                    var bestAskPriceIsNotNull = !PriceVolumePair.IsInvalidPrice(_nativePriceData.AskPrice);
                    var bestBidPriceIsNotNull = !PriceVolumePair.IsInvalidPrice(_nativePriceData.BidPrice);
                    if ((synthAskPriceIsNull == true) && (synthBidPriceIsNull == true) && (bestAskPriceIsNotNull || bestBidPriceIsNotNull))
                        return getNativeDispatcher();
                }

            return _tradingEntity.SyntheticQuoteDispatcher;
        }
        private IQuoteDispatcher getNativeDispatcher()
        {
            // The net-change dispatcher replaces the native one only when the entity has one and
            // NetChangeBidAskPrice is subscribed.
            if ((_tradingEntity.NetChangeQuoteDispatcher != null) && _subscriptionLevel.IsSubscribedToLevel(MarketDataSubscriptionLevel.NetChangeBidAskPrice))
                return _tradingEntity.NetChangeQuoteDispatcher;
            return _tradingEntity.NativeQuoteDispatcher;
        }
        private SymbolPriceInfo getActiveSymbolInfo()
        {
            if (_isDisabled)
                return SymbolPriceInfo.Empty;

            // When the mouse has left the nugget, the last clicked region stands in for the hover
            // region.
            var region = MouseOverRegion == SpreadNuggetRegion.OutsideRegion ? _mouseClickedRegion : MouseOverRegion;
            var concreteRegion = ConvertFromBestToConcrete(region);
            var dispatcher = getDispatcherByRegion(concreteRegion, true);

            bool? isAsk = null;
            SymbolOrderSide orderSide = SymbolOrderSide.Buy;
            // Ask-side regions set isAsk false with side Sell, so the price passed below is the
            // dispatcher's AskPrice. Bid-side regions set isAsk true with side Buy and pass
            // BidPrice. Other regions use the constructor without price or side.
            switch (concreteRegion)
            {
                case SpreadNuggetRegion.SyntheticAskPriceRegion:
                case SpreadNuggetRegion.SyntheticAskLabelRegion:
                case SpreadNuggetRegion.NativeAskPriceRegion:
                case SpreadNuggetRegion.NativeAskLabelRegion:
                case SpreadNuggetRegion.SyntheticMarketSellButtonRegion:
                case SpreadNuggetRegion.NativeMarketSellButtonRegion:
                case SpreadNuggetRegion.SyntheticAskPriceCellRegion:
                case SpreadNuggetRegion.NativeAskPriceCellRegion:
                    isAsk = false;
                    orderSide = SymbolOrderSide.Sell;
                    break;
                case SpreadNuggetRegion.SyntheticBidPriceRegion:
                case SpreadNuggetRegion.SyntheticBidLabelRegion:
                case SpreadNuggetRegion.NativeBidPriceRegion:
                case SpreadNuggetRegion.NativeBidLabelRegion:
                case SpreadNuggetRegion.SyntheticMarketBuyButtonRegion:
                case SpreadNuggetRegion.NativeMarketBuyButtonRegion:
                case SpreadNuggetRegion.SyntheticBidPriceCellRegion:
                case SpreadNuggetRegion.NativeBidPriceCellRegion:
                    isAsk = true;
                    orderSide = SymbolOrderSide.Buy;
                    break;
            }
            var isSynthetic = IsSyntheticRegion(concreteRegion);

            return isAsk.HasValue
                       ? new SymbolPriceInfo(dispatcher.Symbol, dispatcher.LaunchSymbol, dispatcher.IsSymbolResolved, isSynthetic, isAsk.Value ? dispatcher.BidPrice : dispatcher.AskPrice, isAsk.Value, orderSide, GetWorkingOrdersState(concreteRegion))
                       : new SymbolPriceInfo(dispatcher.Symbol, dispatcher.LaunchSymbol, dispatcher.IsSymbolResolved, isSynthetic);
        }
        /// <summary>
        /// True whenever the orders position is displayed; otherwise only a colored region in trade
        /// mode on an InterCommodity entity qualifies.
        /// </summary>
        private bool shouldDisplayWorkingOrderInRegion(SpreadNuggetStyle spreadNuggetStyle, bool isRegionColored)
        {
            return ShouldNuggetDisplayOrdersPosition(this, spreadNuggetStyle, true) ||
                   (isRegionColored && spreadNuggetStyle.IsTradeModeOn && TradingEntity.Type == TradingEntityType.InterCommodity);
        }
        /// <summary>
        /// A miss stores the default, so each read of an unknown key grows the dictionary by one
        /// entry.
        /// </summary>
        private static TValueType getValue<TKeyType, TValueType>(IDictionary<TKeyType, TValueType> dictionary, TKeyType key, TValueType defaultValue)
        {
            TValueType foundValue;
            if (!dictionary.TryGetValue(key, out foundValue))
            {
                foundValue = defaultValue;
                dictionary.Add(key, foundValue);
            }
            return foundValue;
        }
        /// <summary>
        /// Returns true when the key is new or its value changed, and false when the value is
        /// equal. Example: setting a group to true the first time returns true, and setting it to
        /// true again returns false.
        /// </summary>
        private static bool setValue<TKeyType, TValueType>(IDictionary<TKeyType, TValueType> dictionary, TKeyType key, TValueType newValue)
        {
            TValueType chlidToAttachTo;
            if (!dictionary.TryGetValue(key, out chlidToAttachTo))
            {
                chlidToAttachTo = newValue;
                dictionary.Add(key, chlidToAttachTo);
            }
            else
            {
                if (!Equals(chlidToAttachTo, newValue)) dictionary[key] = newValue;
                else return false;
            }
            return true;
        }
        private static ButtonStateType getButtonState<ButtonStateType>(IDictionary<TradeOperation, ButtonStateType> buttonStateDictionary, TradeOperation buttonOperation, ButtonStateType defaultButtonState)
        {
            // The operation is mapped to the group that GetBuySellButtonGroup returns for it, so
            // an operation such as SyntheticSellLMT reads the state stored for its group.
            var buttonGroupOperation = TradeOperationUtils.GetBuySellButtonGroup(buttonOperation);
            return getValue(buttonStateDictionary, buttonGroupOperation, defaultButtonState);
        }
        #endregion
    }
}
