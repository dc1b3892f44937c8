/*
 * Places an order when a price or volume cell is dragged onto a buy or sell cell of the portfolio
 * monitor. The constructor builds a DistanceBySymbolPrice that tracks the dragged price and its
 * distance. Its DistanceChanged event and RefreshData both recompute the drop target and rewrite
 * the shared DragDropInfo (caption, cells, icon and text). Validation maps the source entity type
 * and the target side to a PlaceOrderType, then to an order side that CanTrade must accept. A drop
 * turns that into PlaceDefaultOrderInfo for PlaceDefaultOrder. Volume and sweep sources also
 * subscribe volume and scale observers, which feed the cumulative volume text and the sweep
 * distance limit.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormatting;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.Resources;
using TradingDragDropType = QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType;
using IPriceFormatter = QUAREVIA.Framework.Service.PriceFormattingContract.IPriceFormatter;
using OrderSide = QUAREVIA.Market.Domain.Data.OrderSide;
using PriceType = QUAREVIA.Framework.Domain.Data.PriceType;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DragDrop
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    /// Handler for the place-order drag; the distance provider and the observers are created in the
    /// constructor and released in Dispose.
    /// </summary>
    internal sealed class TradingDragDropHandlerPlaceOrder : TradingDragDropHandlerBase
    {
        /// <summary>
        /// Applies only while a volume observer exists: a target whose market distance is above
        /// this is given distance int.MinValue in updateDropTargetInfo, so a market distance of 5
        /// blocks the target and 4 keeps it.
        /// </summary>
        private const int SWEEP_ORDER_PLACEMENT_MAX_DISTANCE = 4;

        /// <summary>
        /// Null after a failed construction or after Dispose; the dragged price, price type and
        /// distance used for display and placement all come from here.
        /// </summary>
        private DistanceBySymbolPrice _distanceProviderOfDraggedPrice;
        /// <summary>
        /// Last validated target, or null when the last check gave PlaceOrderType.None;
        /// updateDropTargetInfo rewrites its distance.
        /// </summary>
        private TradingDragDropPositionInfo _dropTarget;
        /// <summary>
        /// Set only for volume and sweep sources whose symbol resolves; while it is non-null the
        /// sweep caption and the sweep distance checks apply.
        /// </summary>
        private IObserver<ISeries<VolumeData>> _volumeObserver;
        /// <summary>
        /// Supplies the scale settings used to format the cumulative volume.
        /// </summary>
        private IObserver<ScaleData> _scaleDataObserver;
        /// <summary>
        /// One formatter instance shared by all handlers, used only to format volume text.
        /// </summary>
        private static readonly IPriceFormatter _priceFormatter = new QUAREVIA.Framework.Service.PriceFormatting.PriceFormatter();

        public TradingDragDropHandlerPlaceOrder(TradingDragDropController dragDropController, TradingDragDropPositionInfo dragSource) : base(dragDropController, dragSource)
        {
            // If no provider can be built, the constructor reports the failure and returns early,
            // so no event is hooked, no observers are subscribed and the info is not initialised.
            _distanceProviderOfDraggedPrice = createDistanceProviderOfDraggedPrice(dragDropController, dragSource);
            if (_distanceProviderOfDraggedPrice == null)
            {
                QUAREVIAUtils.Verify(false, "Drag source is not valid for dragging operation.");
                return;
            }
            _distanceProviderOfDraggedPrice.DistanceChanged += onDistanceProviderOfDraggedPriceDistanceChanged;
            // The observers must exist before the info is initialised, because
            // doInitializeDragDropInfo reads _volumeObserver to choose the caption.
            subscribeVolumeAndScaleObserver();
            UpdateDragDropInfo(doInitializeDragDropInfo);
        }

        /// <summary>
        /// All display updates write to the data source's shared place-order info.
        /// </summary>
        protected override TradingDragDropInfo DragDropInfo => DataSource.PlaceOrderDragDropInfo;

        protected override void DoDropToTarget(TradingDragDropPositionInfo dropTarget)
        {
            try
            {
                // The drop returns quietly when order placement is disabled, the trading
                // connection check fails, or the target symbol is a synthetic strategy.
                var symbolSpecification = DragDropController.SymbolSupervisor.GetSymbolSpecification(dropTarget.SymbolId);
                if (!DragDropController.TradingEnablementsHolder.IsOrderPlacementEnabled ||
                    !DragDropController.TradingController.CheckTradingConnection() || symbolSpecification.IsSyntheticStrategy)
                {
                    return;
                }

                // Re-validating here also stores the target and refreshes the display before the
                // order is built.
                var placeOrderType = validateDropTarget(dropTarget);
                var placeOrderInfo = getPlaceOrderInfo(placeOrderType);
                if (placeOrderInfo == null)
                {
                    return;
                }

                // The order uses the source symbol and the dragged price's distance, not the
                // target's distance.
                DragDropController.TradingSupervisor.PlaceDefaultOrder(placeOrderInfo, DragSource.SymbolId, _distanceProviderOfDraggedPrice.Distance);
            }
            catch (MonitorModelException e)
            {
                // Only MonitorModelException is caught; it is logged and the drop does nothing.
                Log.Error(e, "[TradingDragDropHandlerPlaceOrder.DoDropToTarget] Method failed.");
            }
        }

        protected override bool DoValidateDropTarget(TradingDragDropPositionInfo dropTarget)
        {
            // Validation has side effects: validateDropTarget stores the target and redraws the
            // drag info.
            return validateDropTarget(dropTarget) != PlaceOrderType.None;
        }

        public override void RefreshData()
        {
            if (_distanceProviderOfDraggedPrice == null) return;

            // Copies the source's current maximum distance into the provider before the target and
            // display are recomputed.
            _distanceProviderOfDraggedPrice.MaxDistance = DragSource.MaxDistance;

            updateDropTargetInfo();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Observers are released first, then the distance provider is unhooked and
                // disposed.
                releaseVolumeAndScaleObserver();
                releaseDistanceProviderOfDraggedPrice();
                _dropTarget = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns null when an argument is null, when the source column maps to no price type,
        /// when the source has no distance, when no calculator exists, or when the calculator
        /// yields no price. A provider built without a price is disposed before returning. The
        /// caller owns any non-null result.
        /// </summary>
        private static DistanceBySymbolPrice createDistanceProviderOfDraggedPrice(TradingDragDropController dragDropController, TradingDragDropPositionInfo dragSource)
        {
            if (dragDropController == null || dragSource == null) return null;

            var columnType = validateDragSourceColumnType(dragSource, dragDropController.IsSweepModeEnabled);
            if (columnType == PriceType.Undefined) return null;

            if (!dragSource.Distance.HasValue)
            {
                return null;
            }

            var priceCalculator = dragDropController.TradingSupervisor.GetPriceCalculator(dragSource.SymbolId, columnType);
            if (priceCalculator == null) return null;

            var result = new DistanceBySymbolPrice(priceCalculator, dragSource.SymbolId, columnType, dragSource.Distance.Value,
                dragSource.MaxDistance, dragDropController.PriceFormatter);
            if (!result.Price.HasValue)
            {
                result.Dispose();
                return null;
            }

            return result;
        }

        /// <summary>
        /// Builds a provider only to test it; the using block disposes it right away, and it also
        /// accepts a null result.
        /// </summary>
        public static bool IsValidDragSource(TradingDragDropController dragDropController, TradingDragDropPositionInfo dragSource)
        {
            using (var result =createDistanceProviderOfDraggedPrice(dragDropController, dragSource))
            {
                return result != null;
            }
        }

        /// <summary>
        /// _dropTarget is set before updateDropTargetInfo so the redraw reflects the new target. A
        /// target without a row returns None even if a valid type was found.
        /// </summary>
        private PlaceOrderType validateDropTarget(TradingDragDropPositionInfo dropTarget)
        {
            var placeOrderType = getPlaceOrderType(dropTarget);

            _dropTarget = placeOrderType == PlaceOrderType.None ? null : dropTarget;
            updateDropTargetInfo();

            if (!isValidDropTarget(_dropTarget))
            {
                return PlaceOrderType.None;
            }

            return placeOrderType;
        }

        /// <summary>
        /// The base check runs first. Then the source entity type picks the rule, and any other
        /// source type stays None. A non-None result must map to an order side and pass CanTrade
        /// for the target's symbol and distance, or it becomes None.
        /// </summary>
        private PlaceOrderType getPlaceOrderType(TradingDragDropPositionInfo dropTarget)
        {
            if (!base.DoValidateDropTarget(dropTarget))
            {
                return PlaceOrderType.None;
            }
            var placeOrderType = PlaceOrderType.None;
            switch (DragSource.TradingEntityType)
            {
                case TradingDragDropType.Ask:
                    placeOrderType = validateDropTargetForAsk(dropTarget);
                    break;
                case TradingDragDropType.Bid:
                    placeOrderType = validateDropTargetForBid(dropTarget);
                    break;
                case TradingDragDropType.AskVolume:
                case TradingDragDropType.SweepAsk:
                    placeOrderType = validateDropTargetForAskVolume(dropTarget);
                    break;
                case TradingDragDropType.BidVolume:
                case TradingDragDropType.SweepBid:
                    placeOrderType = validateDropTargetForBidVolume(dropTarget);
                    break;
            }

            if (placeOrderType != PlaceOrderType.None)
            {
                var orderSide = getOrderSide(placeOrderType);
                if (!orderSide.HasValue)
                {
                    return PlaceOrderType.None;
                }

                var canTrade = DragDropController.TradingSupervisor.CanTrade(dropTarget.SymbolId, orderSide.Value, dropTarget.Distance.Value);
                if (!canTrade)
                {
                    return PlaceOrderType.None;
                }
            }

            return placeOrderType;
        }

        /// <summary>
        /// Target side and the inversion flag choose the type: a sell-side target gives
        /// AskToSellSide, or AskToInvertedSellSide when IsOrderTypeInverted is set, and
        /// getOrderSide later reverses the inverted ones.
        /// </summary>
        private PlaceOrderType validateDropTargetForAsk(TradingDragDropPositionInfo dropTarget)
        {
            if (isSellSide(dropTarget))
            {
                return IsOrderTypeInverted ? PlaceOrderType.AskToInvertedSellSide : PlaceOrderType.AskToSellSide;
            }

            if (isBuySide(dropTarget))
            {
                return IsOrderTypeInverted ? PlaceOrderType.AskToInvertedBuySide : PlaceOrderType.AskToBuySide;
            }

            return PlaceOrderType.None;
        }

        /// <summary>
        /// Same rule as the ask source, using the Bid variants.
        /// </summary>
        private PlaceOrderType validateDropTargetForBid(TradingDragDropPositionInfo dropTarget)
        {
            if (isSellSide(dropTarget))
            {
                return IsOrderTypeInverted ? PlaceOrderType.BidToInvertedSellSide : PlaceOrderType.BidToSellSide;
            }

            if (isBuySide(dropTarget))
            {
                return IsOrderTypeInverted ? PlaceOrderType.BidToInvertedBuySide : PlaceOrderType.BidToBuySide;
            }

            return PlaceOrderType.None;
        }

        /// <summary>
        /// Volume drags never work when inverted, and ask volume is only accepted on a buy-side
        /// target, giving AskVolumeToBuySide.
        /// </summary>
        private PlaceOrderType validateDropTargetForAskVolume(TradingDragDropPositionInfo dropTarget)
        {
            if (IsOrderTypeInverted)
            {
                return PlaceOrderType.None;
            }

            if (!isBuySide(dropTarget))
            {
                return PlaceOrderType.None;
            }

            return PlaceOrderType.AskVolumeToBuySide;
        }

        /// <summary>
        /// Bid volume is only accepted on a sell-side target when not inverted, giving
        /// BidVolumeToSellSide.
        /// </summary>
        private PlaceOrderType validateDropTargetForBidVolume(TradingDragDropPositionInfo dropTarget)
        {
            if (IsOrderTypeInverted)
            {
                return PlaceOrderType.None;
            }

            if (!isSellSide(dropTarget))
            {
                return PlaceOrderType.None;
            }

            return PlaceOrderType.BidVolumeToSellSide;
        }

        /// <summary>
        /// Working-order and sweep buy cells also count as buy side.
        /// </summary>
        private static bool isBuySide(TradingDragDropPositionInfo positionInfo)
        {
            switch (positionInfo.TradingEntityType)
            {
                case TradingDragDropType.Buy:
                case TradingDragDropType.BuyWorkingOrders:
                case TradingDragDropType.SweepBuy:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Working-order and sweep sell cells also count as sell side.
        /// </summary>
        private static bool isSellSide(TradingDragDropPositionInfo positionInfo)
        {
            switch (positionInfo.TradingEntityType)
            {
                case TradingDragDropType.Sell:
                case TradingDragDropType.SellWorkingOrders:
                case TradingDragDropType.SweepSell:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Maps the source cell to the price column it drags. Volume and sweep cells map only when
        /// sweep mode is on; for example, SweepBid with sweep mode off gives Undefined, and the
        /// handler then cannot be built.
        /// </summary>
        private static PriceType validateDragSourceColumnType(TradingDragDropPositionInfo dragSource, bool isSweepModeEnabled)
        {
            switch (dragSource.TradingEntityType)
            {
                case TradingDragDropType.Ask:
                    return PriceType.Ask;
                case TradingDragDropType.AskVolume:
                case TradingDragDropType.SweepAsk:
                    if (!isSweepModeEnabled) return PriceType.Undefined;
                    return PriceType.Ask;
                case TradingDragDropType.Bid:
                    return PriceType.Bid;
                case TradingDragDropType.BidVolume:
                case TradingDragDropType.SweepBid:
                    if (!isSweepModeEnabled) return PriceType.Undefined;
                    return PriceType.Bid;
            }

            return PriceType.Undefined;
        }

        private void releaseDistanceProviderOfDraggedPrice()
        {
            // Returns at once when already released, so Dispose can run more than once.
            if (_distanceProviderOfDraggedPrice == null) return;

            // The handler is unhooked before disposal so no late DistanceChanged reaches it.
            _distanceProviderOfDraggedPrice.DistanceChanged -= onDistanceProviderOfDraggedPriceDistanceChanged;
            _distanceProviderOfDraggedPrice.Dispose();
            _distanceProviderOfDraggedPrice = null;
        }

        /// <summary>
        /// Recomputes the target first; if the dragged distance is beyond the maximum, the base is
        /// asked to deepen the DOM by the excess.
        /// </summary>
        private void onDistanceProviderOfDraggedPriceDistanceChanged(object sender, EventArgs e)
        {
            updateDropTargetInfo();
            if (_distanceProviderOfDraggedPrice.IsDistanceGreaterThanMaximum)
            {
                BeginIncreaseDomDepth(_distanceProviderOfDraggedPrice.MaximumDistanceExcess);
            }
        }

        private void updateDropTargetInfo()
        {
            // The target takes the distance the base derives from the dragged price.
            var distance = GetDistance(_distanceProviderOfDraggedPrice);
            _dropTarget = TradingDragDropPositionInfo.ChangeDistance(_dropTarget, distance);

            if (_volumeObserver != null)
            {
                // For sweep drags, a cumulative volume that is missing or not above zero, or a
                // market distance above SWEEP_ORDER_PLACEMENT_MAX_DISTANCE, replaces the distance
                // with int.MinValue.
                if (!isValidCumulativeVolumeOrderSize() || _distanceProviderOfDraggedPrice.GetMarketDistance() > SWEEP_ORDER_PLACEMENT_MAX_DISTANCE)
                {
                    _dropTarget = TradingDragDropPositionInfo.ChangeDistance(_dropTarget, int.MinValue);
                }
            }

            // The redraw is routed through UpdateDragDropInfo, as the initial fill is in the
            // constructor.
            UpdateDragDropInfo(doUpdateDragDropInfo);
        }

        private void doUpdateDragDropInfo()
        {
            // The target cell comes from the drop target. The source cell is the source column on
            // the target's row, so the highlight follows the row under the cursor.
            DragDropInfo.TargetCell = GetCell(_dropTarget);
            DragDropInfo.SourceCell = _dropTarget == null ? null : GetCell(DragSource.Column, _dropTarget.Row);
            doUpdateDragWindow();
        }

        private void doInitializeDragDropInfo()
        {
            // A caption is shown only for sweep drags, which are the ones with a volume observer.
            DragDropInfo.Caption = _volumeObserver == null ? null : QUAREVIA.Monitor.Service.Resources.PortfolioMonitor.SweepOrderHintCaption;
            DragDropInfo.IsDragWindowVisible = true;
            // No target exists yet, so only the source cell is highlighted.
            DragDropInfo.TargetCell = null;
            DragDropInfo.SourceCell = GetCell(DragSource);
            doUpdateDragWindow();
        }

        private void doUpdateDragWindow()
        {
            // The icon is refreshed on every update, then the text is chosen by the source type.
            DragDropInfo.Icon = getOrderTypeIcon();

            switch (DragSource.TradingEntityType)
            {
                case TradingDragDropType.Ask:
                case TradingDragDropType.Bid:
                    doUpdatePriceDragDropText();
                    break;
                case TradingDragDropType.AskVolume:
                case TradingDragDropType.BidVolume:
                case TradingDragDropType.SweepAsk:
                case TradingDragDropType.SweepBid:
                    doUpdateVolumeDragDropText();
                    break;
                default:
                    // Any other source type is reported and leaves the previous text in place.
                    QUAREVIAUtils.Verify(false, "Not supported type of drag source cell: {0}.", DragSource.TradingEntityType);
                    break;
            }
        }

        private void doUpdatePriceDragDropText()
        {
            var priceAsString = getFormattedPrice();
            // Order size is zero when there is no valid target, so the text reads like "0 @ price"
            // until a target is found.
            var orderSize = getOrderSize(_dropTarget);
            // ReSharper disable once UnusedVariable
            var orderSizeAsString = DragDropController.OrderSizeAndPositionFormatter.FormatOrderSize(DragSource.SymbolId, orderSize);
            // The raw decimal size and the formatted price give text such as "5 @ 101.25".
            DragDropInfo.Text = $"{orderSize} @ {priceAsString}";
        }

        private void doUpdateVolumeDragDropText()
        {
            var priceAsString = getFormattedPrice();
            var volumeAsString = getFormattedCumulativeVolume();
            // Shows the cumulative volume at the dragged price; either part falls back to NA_TEXT.
            DragDropInfo.Text = $"{volumeAsString} @ {priceAsString}";
        }

        /// <summary>
        /// Turns a drop type into the side to trade. Inverted types take the other side; for
        /// example, AskToInvertedSellSide buys and AskToInvertedBuySide sells. None gives null, and
        /// an unknown value is reported and also gives null.
        /// </summary>
        private static OrderSide? getOrderSide(PlaceOrderType placeOrderType)
        {
            switch (placeOrderType)
            {
                case PlaceOrderType.None:
                    return null;
                case PlaceOrderType.AskToBuySide:
                case PlaceOrderType.AskToInvertedSellSide:
                case PlaceOrderType.BidToBuySide:
                case PlaceOrderType.BidToInvertedSellSide:
                case PlaceOrderType.AskVolumeToBuySide:
                    return OrderSide.Buy;
                case PlaceOrderType.AskToSellSide:
                case PlaceOrderType.AskToInvertedBuySide:
                case PlaceOrderType.BidToSellSide:
                case PlaceOrderType.BidToInvertedBuySide:
                case PlaceOrderType.BidVolumeToSellSide:
                    return OrderSide.Sell;
                default:
                    QUAREVIAUtils.Verify(false, "Trading drag/drop operation is not implemented for order placement type {0}", placeOrderType);
                    return null;
            }
        }

        /// <summary>
        /// Zero when the target has no row or no order side can be found; otherwise the default
        /// size comes from the supervisor for the source symbol.
        /// </summary>
        private decimal getOrderSize(TradingDragDropPositionInfo dropTarget)
        {
            if (!isValidDropTarget(dropTarget)) return decimal.Zero;

            var orderSideType = getOrderSide(getPlaceOrderType(dropTarget));
            if (!orderSideType.HasValue) return decimal.Zero;

            return DragDropController.TradingSupervisor.GetOrderSize(DragSource.SymbolId, orderSideType.Value);
        }

        private string getFormattedPrice()
        {
            // An empty or null price string is shown as NA_TEXT.
            var priceAsString = _distanceProviderOfDraggedPrice.PriceAsString;
            return string.IsNullOrEmpty(priceAsString) ? NA_TEXT : priceAsString;
        }

        private string getFormattedCumulativeVolume()
        {
            var volume = getCumulativeVolume();
            // Both a volume and the latest scale data are needed; if either is missing the text is
            // NA_TEXT.
            var scaleInfo = _scaleDataObserver?.GetLast();
            if (volume == null || scaleInfo == null)
            {
                return NA_TEXT;
            }

            var info = FormatInfoParams.Create(scaleInfo.ExpressionInfoClass, scaleInfo.Scale,
                           scaleInfo.ExtraResolution, scaleInfo.ExtraResolutionForHighPrecision, scaleInfo.PriceDisplaySpecification);
            return _priceFormatter.FormatVolume(volume.Value, info);
        }

        private decimal? getCumulativeVolume()
        {
            // Null when the dragged price is unknown, when there is no volume observer, or when
            // the observer has no data yet.
            if (_distanceProviderOfDraggedPrice.Price == null || _volumeObserver == null ||
                _volumeObserver.GetState().Status != ObserverStatus.WithData)
            {
                return null;
            }

            var volumeData = _volumeObserver.GetLast();
            // The supervisor's calculator for the source symbol and price type computes the
            // cumulative volume from the latest volume series at the dragged price.
            return DragDropController.TradingSupervisor.GetVolumeCalculator(DragSource.SymbolId,
                _distanceProviderOfDraggedPrice.PriceType).Calculate(volumeData, _distanceProviderOfDraggedPrice.Price.Value);
        }

        private bool isValidCumulativeVolumeOrderSize()
        {
            var volume = getCumulativeVolume();
            // Only a strictly positive cumulative volume allows a sweep target.
            return volume != null && volume.Value > decimal.Zero;
        }

        private void subscribeVolumeAndScaleObserver()
        {
            // Only volume and sweep sources subscribe, and only when the symbol resolves to a full
            // symbol; otherwise both observers stay null and the sweep checks are skipped.
            switch (DragSource.TradingEntityType)
            {
                case TradingDragDropType.AskVolume:
                case TradingDragDropType.BidVolume:
                case TradingDragDropType.SweepAsk:
                case TradingDragDropType.SweepBid:
                    var fullSymbol = getFullSymbol(DragSource.SymbolId);
                    if (!string.IsNullOrEmpty(fullSymbol))
                    {
                        _volumeObserver = DragDropController.TradingSupervisor.VolumeProvider.Subscribe(DragSource.SymbolId);

                        // Scale data is subscribed by full symbol with continuous updates, while
                        // volume is subscribed by symbol id.
                        _scaleDataObserver = DragDropController.ScaleProvider.Subscribe(fullSymbol,
                            QUAREVIA.Framework.Domain.Data.TimeSeries.DataUpdateMode.Continuous);
                    }

                    break;
                default:
                    _volumeObserver = null;
                    break;
            }
        }

        private string getFullSymbol(SymbolId symbolId)
        {
            // Gives an empty string for a null id or an unresolved symbol, which stops the
            // observer subscription.
            if (symbolId == null) return string.Empty;

            // ReSharper disable once PossibleNullReferenceException
            var symbolSpecification = DragDropController.SymbolSupervisor.GetSymbolSpecification(symbolId);
            if (symbolSpecification.ResolveState != ResolveState.Resolved)
            {
                return string.Empty;
            }

            return symbolSpecification.FullSymbol;
        }

        private void releaseVolumeAndScaleObserver()
        {
            // Each observer is released and set to null, so a second call does nothing.
            if (_volumeObserver != null)
            {
                _volumeObserver.Release();
                _volumeObserver = null;
            }

            if (_scaleDataObserver != null)
            {
                _scaleDataObserver.Release();
                _scaleDataObserver = null;
            }
        }

        private PlaceDefaultOrderInfo getPlaceOrderInfo(PlaceOrderType placeOrderType)
        {
            // A type with no order side, such as None, gives no info, which both blocks the drop
            // and clears the icon.
            var orderSide = getOrderSide(placeOrderType);
            if (!orderSide.HasValue)
            {
                return null;
            }

            var symbolId = DragSource.SymbolId;
            var distance = _distanceProviderOfDraggedPrice.Distance;
            // The order is priced on the dragged column's price type, with the side taken from the
            // drop type.
            var placeOrderInfo = new PlaceOrderInfo(_distanceProviderOfDraggedPrice.PriceType, orderSide.Value);

            switch (placeOrderType)
            {
                case PlaceOrderType.AskVolumeToBuySide:
                case PlaceOrderType.BidVolumeToSellSide:
                    // Volume drops use sweep-limit order info; every other type uses the default
                    // order info. The two calls take their arguments in different orders.
                    return DragDropController.TradingSupervisor.GetSweepLimitPlaceDefaultOrderInfo(symbolId, distance, placeOrderInfo);
                default:
                    return DragDropController.TradingSupervisor.GetPlaceDefaultOrderInfo(symbolId, placeOrderInfo, distance);
            }
        }

        private Image getOrderTypeIcon()
        {
            try
            {
                // The icon is null when placement is disabled, when the target is a synthetic
                // strategy, when there is no order info, or when the distance is unknown.
                if (!DragDropController.TradingEnablementsHolder.IsOrderPlacementEnabled) return null;

                if (isValidDropTarget(_dropTarget))
                {
                    var symbolSpecification = DragDropController.SymbolSupervisor.GetSymbolSpecification(_dropTarget.SymbolId);
                    if (symbolSpecification.IsSyntheticStrategy)
                    {
                        return null;
                    }
                }

                // Without a valid target the type is None, so getPlaceOrderInfo returns null and
                // no icon is shown.
                var placeOrderType = isValidDropTarget(_dropTarget) ? getPlaceOrderType(_dropTarget) : PlaceOrderType.None;
                var placeOrderInfo = getPlaceOrderInfo(placeOrderType);
                if (placeOrderInfo == null || !_distanceProviderOfDraggedPrice.IsDistanceKnown)
                {
                    return null;
                }

                OrderPlacementData orderPlacementData = DragDropController.TradingSupervisor.GetOrderPlacementData(DragSource.SymbolId,
                    placeOrderInfo, _distanceProviderOfDraggedPrice.Distance);
                // The icon set is looked up from the order placement data, and the default-size
                // icon is taken from it.
                var iconsAccessor = DragDropController.OrderGraphics.GetOrderTypeIconsAccessor(orderPlacementData, false, false);
                return iconsAccessor?.GetIconBySize(DefaultIconSize);
            }
            catch (MonitorModelException)
            {
                return null;
            }
        }

        private static bool isValidDropTarget(TradingDragDropPositionInfo positionInfo)
        {
            // A target counts as valid only when it exists and has a row.
            return positionInfo?.Row != null;
        }

        /// <summary>
        /// Names follow source-to-target side. The Inverted variants arise only when
        /// IsOrderTypeInverted is set, and getOrderSide gives them the opposite side.
        /// </summary>
        private enum PlaceOrderType
        {
            None,
            AskToSellSide,
            AskToBuySide,
            AskToInvertedSellSide,
            AskToInvertedBuySide,
            BidToSellSide,
            BidToBuySide,
            BidToInvertedBuySide,
            BidToInvertedSellSide,
            AskVolumeToBuySide,
            BidVolumeToSellSide,
        }
    }
}
