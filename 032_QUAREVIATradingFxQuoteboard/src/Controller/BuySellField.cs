/*
 * Turns one price stream (bid or ask) and the symbol's order size into the BuySellData a quote
 * button draws. Each Refresh or Update reads the output's value only when its request state is
 * Successful, and otherwise uses PriceData.Empty. Data is rebuilt only when the price object or
 * the order size object differs by reference from the last one seen. Change flags on Data stay set
 * across rebuilds until MarkUsed clears them, so a consumer that skips a refresh still sees every
 * change.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton;
using OrderSizeData = QUAREVIA.Trading.FxQuoteboard.ModelContract.OrderSizeData;

namespace QUAREVIA.Trading.FxQuoteboard.Controller
{
    internal sealed class BuySellField : IFxQuoteboardField<BuySellData>
    {
        private IFxQuoteboardOutput<PriceData> _output;
        /// <summary>
        /// Last price object seen, compared by reference, so a new object with equal contents still
        /// counts as a change.
        /// </summary>
        private PriceData _lastOutputValue;
        private OrderSizeData _orderSizeData;

        public BuySellField(IFxQuoteboardOutput<PriceData> output, OrderSizeData orderSizeData)
        {
            // A null output is replaced with EmptyPriceOutput so updateData can read State without
            // a null check.
            _output = output ?? new EmptyPriceOutput();
            _lastOutputValue = PriceData.Empty;
            // Data must be non-null before updateData runs, because createBuySellData reads its
            // flags.
            Data = BuySellData.Empty;

            updateData(orderSizeData);
        }
        public BuySellData Data { get; private set; }
        public void MarkUsed()
        {
            // Clears the flags on the current Data object in place, so the next rebuild starts
            // them from false unless a new change arrives.
            Data.IsNewData = false;
            Data.IsNewOrderSize = false;
        }
        public void Refresh(OrderSizeData orderSizeData)
        {
            updateData(orderSizeData);
        }
        public void Update(IFxQuoteboardOutput<PriceData> output, OrderSizeData orderSizeData)
        {
            // Swaps the price source, then rebuilds only if the new source yields a different
            // price object or the order size object changed.
            _output = output ?? new EmptyPriceOutput();
            updateData(orderSizeData);
        }
        private void updateData(OrderSizeData orderSizeData)
        {
            PriceData outputValue = (_output.State == ValueRequestState.Successful)
                                         ? _output.GetValue()
                                         : PriceData.Empty;

            bool isOutputChanged = !ReferenceEquals(outputValue, _lastOutputValue);
            bool isOrderSizeChanged = !ReferenceEquals(orderSizeData, _orderSizeData);
            if (isOutputChanged || isOrderSizeChanged)
            {
                _lastOutputValue = outputValue;
                _orderSizeData = orderSizeData;
                Data = createBuySellData(outputValue, orderSizeData, isOutputChanged, isOrderSizeChanged);
            }
        }

        private static MarketDirection getMarketDirection(PriceData outputValue)
        {
            if (!outputValue.Price.HasValue)
            {
                return MarketDirection.None;
            }

            // A zero result gives None, a negative one gives Down and a positive one gives Up.
            int compareResult = DoubleUtility.Compare(outputValue.Price, outputValue.MarketPrice);
            if (compareResult == 0)
            {
                return MarketDirection.None;
            }

            if (compareResult <= 0)
            {
                return MarketDirection.Down;
            }

            return MarketDirection.Up;
        }

        private static LastTradeType getLastTradeType(PriceData outputValue)
        {
            // No last-trade arrow is shown for a missing last trade price, a custom price, or when
            // neither bid nor ask is available; otherwise LastTradePrice is compared with
            // MarketPrice the same way as in getMarketDirection.
            if (!outputValue.LastTradePrice.HasValue
                || outputValue.IsPriceCustom
                || !outputValue.IsBidOrAskAvailable)
            {
                return LastTradeType.None;
            }

            int compareResult = DoubleUtility.Compare(outputValue.LastTradePrice, outputValue.MarketPrice);
            if (compareResult == 0)
            {
                return LastTradeType.None;
            }

            if (compareResult <= 0)
            {
                return LastTradeType.Down;
            }

            return LastTradeType.Up;
        }

        private BuySellData createBuySellData(PriceData outputValue, OrderSizeData orderSizeData, bool outputChanged, bool orderSizeChanged)
        {
            ButtonMode buttonMode = outputValue.IsPriceCustom ? ButtonMode.Custom : ButtonMode.Default;
            MarketDirection marketDirection = getMarketDirection(outputValue);
            LastTradeType lastTradeType = getLastTradeType(outputValue);

            // Flags are OR-ed with the previous Data so unconsumed changes survive: if the price
            // changed on one refresh and the order size on the next, with no MarkUsed between
            // them, both flags are true.
            outputChanged |= Data.IsNewData;
            orderSizeChanged |= Data.IsNewOrderSize;
            return new BuySellData(outputValue.FormattedPrice, outputValue.FormattedVolume, buttonMode, marketDirection, lastTradeType, outputChanged, orderSizeData.OrderSize, orderSizeChanged);
        }
    }
}
