/*
 * Builds the texts, short names, size formatting and icons that trading windows show for orders.
 * Every icon request gets either the one empty icon accessor or the one blank bitmap held by this
 * instance. The text methods build on each other, and GetOrderTooltipText joins the side, size,
 * type, price, duration, status, fill and time texts into one tooltip. Size formatting, parsing
 * and stepping all go through formatSize and the current culture, so a shown size and a typed size
 * use the same decimal separator. Most text methods return an empty string instead of throwing
 * when the order is null or an enum value is not handled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;

namespace QUAREVIA.Market.Service.TradingComponents.OrderGraphics
{
    /// <summary>
    /// Names, texts, size formatting and icons of orders for the trading windows. Order type icons
    /// and the order info, scroll-to-order and filled-order icons are blank placeholders.
    /// </summary>
    internal sealed class OrderGraphics : IOrderGraphics
    {
        /// <summary>
        /// Side length of the blank placeholder icons.
        /// </summary>
        private const int ICON_SIZE = 16;

        /// <summary>
        /// Used only to hand to the tooltip providers this class creates.
        /// </summary>
        private readonly IWorkingOrderProvider _workingOrderProvider;

        /// <summary>
        /// One accessor instance serves every request, whatever the order, stacking or disabled
        /// flag.
        /// </summary>
        private readonly IOrderTypeIconAccessor _orderTypeIconAccessor = new EmptyOrderTypeIconAccessor();

        /// <summary>
        /// Every icon method returns this same Image instance, so all callers share one bitmap
        /// rather than each getting a copy.
        /// </summary>
        private readonly Image _blankIcon = new Bitmap(ICON_SIZE, ICON_SIZE);

        /// <summary>
        /// Creates the order graphics; tooltip providers follow order updates through the working
        /// order provider.
        /// </summary>
        /// <param name="workingOrderProvider">Working order provider.</param>
        public OrderGraphics(IWorkingOrderProvider workingOrderProvider)
        {
            _workingOrderProvider = QUAREVIAUtils.EnsureArgumentNotNull(workingOrderProvider, "workingOrderProvider");
        }

        #region IOrderGraphics members

        /// <summary>
        /// The order state and flags are ignored; the shared accessor is returned.
        /// </summary>
        public IOrderTypeIconAccessor GetOrderTypeIconsAccessor(IOrderState orderState, bool isStacked, bool isDisabled = false)
        {
            return _orderTypeIconAccessor;
        }

        /// <summary>
        /// Same as the overload above, for an order that is still being placed.
        /// </summary>
        public IOrderTypeIconAccessor GetOrderTypeIconsAccessor(OrderPlacementData orderPlacementData, bool isStacked, bool isDisabled = false)
        {
            return _orderTypeIconAccessor;
        }

        public Image GetOrderInfoIcon(IEnumerable<IOrderState> orderStates)
        {
            // No orders, no icon.
            return orderStates != null && orderStates.Any() ? _blankIcon : null;
        }

        public string GetOrderTypeShortName(OrderParameters orderParameters)
        {
            if (orderParameters == null)
            {
                return string.Empty;
            }

            // Unhandled order types give an empty short name, so the caller shows nothing rather
            // than a wrong code.
            switch (orderParameters.OrderType)
            {
                case OrderType.Market:
                    return "MKT";
                case OrderType.Limit:
                    return "LMT";
                case OrderType.Stop:
                    return "STP";
                case OrderType.StopLimit:
                    return "STL";
                default:
                    return string.Empty;
            }
        }

        public string GetOrderDurationAndFillPolicyShortName(OrderDurationAndFillPolicy orderDurationAndFillPolicy)
        {
            if (orderDurationAndFillPolicy == null)
            {
                return string.Empty;
            }

            var name = getDurationShortName(orderDurationAndFillPolicy.Duration);
            // The iceberg suffix is added even when the duration has no short name, so an
            // unhandled duration with a native iceberg gives " ICE" with a leading space.
            return orderDurationAndFillPolicy.IsNativeIceberg ? name + " ICE" : name;
        }

        public string GetOrderModeShortName(OrderMode orderMode)
        {
            return orderMode == OrderMode.Bracket ? "BRK" : string.Empty;
        }

        public string GetOrderSpeculationTypeName(OrderSpeculationType speculationType)
        {
            // Enum.ToString gives the member name as it is written; a value with no named member
            // comes out as its number.
            return speculationType == OrderSpeculationType.Undefined ? string.Empty : speculationType.ToString();
        }

        public string GetOrderFillEffectName(OrderFillEffect fillEffect)
        {
            switch (fillEffect)
            {
                case OrderFillEffect.Open:
                    return "Open";
                case OrderFillEffect.Close:
                    return "Close";
                case OrderFillEffect.CloseYesterday:
                    return "Close Yesterday";
                case OrderFillEffect.Auto:
                    return "Auto";
                default:
                    return string.Empty;
            }
        }

        public string GetExtendedOrderSideName(ExtendedOrderSide extendedOrderSide)
        {
            return extendedOrderSide == ExtendedOrderSide.Short ? "Short" : string.Empty;
        }

        public Image GetScrollToOrderIcon(OrderType orderType)
        {
            return _blankIcon;
        }

        public Image GetFilledOrderIcon()
        {
            return _blankIcon;
        }

        public IOrderTooltipProvider CreateTooltipProvider(IOrderState orderState)
        {
            return new OrderTooltipProvider(this, _workingOrderProvider, orderState);
        }

        public string GetOrderDurationText(IOrderState orderState)
        {
            if (orderState == null || orderState.PlacedOrder == null)
            {
                return string.Empty;
            }

            return getDurationShortName(orderState.PlacedOrder.Duration);
        }

        public string GetOrderSideText(IOrderState orderState)
        {
            if (orderState == null)
            {
                return string.Empty;
            }

            string side;
            // Only Buy and Sell give a side text; any other side returns empty, and the extended
            // side is then not shown either.
            switch (orderState.Side)
            {
                case OrderSide.Buy:
                    side = "Buy";
                    break;
                case OrderSide.Sell:
                    side = "Sell";
                    break;
                default:
                    return string.Empty;
            }

            var extendedSide = GetExtendedOrderSideName(orderState.ExtendedSide);
            // For example, Sell with ExtendedSide Short gives "Sell Short", and Buy with any other
            // extended side gives "Buy".
            return string.IsNullOrEmpty(extendedSide) ? side : side + " " + extendedSide;
        }

        public string GetOrderTypeText(IOrderState orderState)
        {
            if (orderState == null)
            {
                return string.Empty;
            }

            switch (orderState.Type)
            {
                case OrderType.Market:
                    return "Market";
                case OrderType.Limit:
                    return "Limit";
                case OrderType.Stop:
                    return "Stop";
                case OrderType.StopLimit:
                    return "Stop Limit";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// FillSize 3 and RemainSize 7 show as "10", whatever part has been filled.
        /// </summary>
        public string GetOrderSizeText(IOrderState orderState)
        {
            if (orderState == null)
            {
                return string.Empty;
            }

            // The ordered size is what is filled plus what remains.
            return formatSize(orderState.FillSize + orderState.RemainSize);
        }

        public string GetOrderRemainingSizeText(IOrderState orderState)
        {
            return orderState == null ? string.Empty : formatSize(orderState.RemainSize);
        }

        public string GetOrderStatusText(IOrderState orderState)
        {
            if (orderState == null)
            {
                return string.Empty;
            }

            // "InOrderBook" becomes "In Order Book".
            var name = orderState.Status.ToString();
            var text = new StringBuilder(name.Length + 4);
            for (int i = 0; i < name.Length; ++i)
            {
                // A space goes in only before a capital that follows a non-capital, so a run of
                // capitals stays together: "ABc" stays "ABc", while "InOrderBook" gets two spaces.
                if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1]))
                {
                    text.Append(' ');
                }
                text.Append(name[i]);
            }
            return text.ToString();
        }

        public string GetGmtText(DateTime gmt)
        {
            // A time never set is shown as nothing.
            if (gmt == DateTime.MinValue)
            {
                return string.Empty;
            }

            // SpecifyKind makes the stored value count as UTC whatever its Kind was, so
            // ToLocalTime always converts from UTC; for example, 14:30:05 shows as "16:30:05" on a
            // machine at UTC+2. The format is on a 24-hour clock.
            var utc = DateTime.SpecifyKind(gmt, DateTimeKind.Utc);
            return utc.ToLocalTime().ToString("HH:mm:ss", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The contract is ignored.
        /// </summary>
        public Color GetSyntheticStrategyColor(string contract)
        {
            // No strategy colour: the row keeps its own background.
            return Color.Empty;
        }

        public string FormatOrderSize(decimal value, int maxLength, int fractionalPartLength)
        {
            // Order sizes and position volumes (see FormatPositionVolume) are shortened the same
            // way.
            return FormatOrderSizePlain(value, maxLength, fractionalPartLength);
        }

        public string FormatOrderSizePlain(decimal value, int maxLength, int fractionalPartLength)
        {
            // Fractional digits are given up first, one at a time, until the text fits; the whole
            // part is never cut.
            for (int digits = Math.Max(0, fractionalPartLength); digits >= 0; --digits)
            {
                // Example: value 1.23456, maxLength 4, fractionalPartLength 3 first gives "1.235",
                // which is five characters, then "1.23", which fits and is returned. At zero
                // digits the text is returned even if it is still too long. A negative
                // fractionalPartLength counts as zero. A value above 28 makes Math.Round throw.
                var text = formatSize(Math.Round(value, digits, MidpointRounding.AwayFromZero));
                if (text.Length <= maxLength || digits == 0)
                {
                    return text;
                }
            }
            return formatSize(value);
        }

        public string FormatPositionVolume(decimal value, int maxLength, int fractionalPartLength)
        {
            return FormatOrderSizePlain(value, maxLength, fractionalPartLength);
        }

        public bool TryParseOrderSize(string value, out decimal result)
        {
            // An order size is never negative.
            return tryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint, out result);
        }

        public bool TryParsePositionVolume(string value, out decimal result)
        {
            // NumberStyles.Number also allows a sign and thousands separators, so a position
            // volume can be negative.
            return tryParse(value, NumberStyles.Number, out result);
        }

        public decimal IncrementOrderSize(decimal value, int distance, int maxLength, int fractionalPartLength, decimal minSizeIncrement)
        {
            // The step is rounded to the shown number of fractional digits before the checks
            // below.
            var result = Math.Round(value + minSizeIncrement * distance, Math.Max(0, fractionalPartLength), MidpointRounding.AwayFromZero);

            // The size stays unchanged where the step would make it negative or too long to show.
            if (result < decimal.Zero || formatSize(result).Length > maxLength)
            {
                return value;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Tooltip of an order: side, size, symbol, type and prices, then status and fills.
        /// </summary>
        /// <param name="orderState">Order state.</param>
        public string GetOrderTooltipText(IOrderState orderState)
        {
            if (orderState == null)
            {
                return string.Empty;
            }

            var text = new StringBuilder();
            // Each part is joined with a single space, even when the part is empty, for example
            // when the side is not handled.
            text.Append(GetOrderSideText(orderState)).Append(' ')
                .Append(GetOrderSizeText(orderState)).Append(' ')
                .Append(orderState.Symbol).Append(' ')
                .Append(GetOrderTypeText(orderState));

            var placedOrder = orderState.PlacedOrder;
            var stopLimitOrder = placedOrder as StopLimitOrderPlacementData;
            // A stop-limit order shows both of its prices. A plain limit or stop order shows its
            // one price after "@". Any other placed order, or none, adds no price.
            if (stopLimitOrder != null)
            {
                text.Append(" STP ").Append(formatPrice(stopLimitOrder.StopPrice))
                    .Append(" LMT ").Append(formatPrice(stopLimitOrder.LimitPrice));
            }
            else if (placedOrder is LimitOrderPlacementData)
            {
                text.Append(" @ ").Append(formatPrice(((LimitOrderPlacementData)placedOrder).LimitPrice));
            }
            else if (placedOrder is StopOrderPlacementData)
            {
                text.Append(" @ ").Append(formatPrice(((StopOrderPlacementData)placedOrder).StopPrice));
            }

            // The duration is added only when it has a short name, so the text gets no trailing
            // space.
            var duration = GetOrderDurationText(orderState);
            if (!string.IsNullOrEmpty(duration))
            {
                text.Append(' ').Append(duration);
            }

            text.AppendLine().Append("Status: ").Append(GetOrderStatusText(orderState));
            // The fill line is left out until at least one fill exists. Its size is the filled
            // part alone, not the ordered size.
            if (orderState.FillCount > 0)
            {
                text.AppendLine().Append("Filled: ").Append(formatSize(orderState.FillSize))
                    .Append(" @ ").Append(formatPrice(orderState.AverageFillPrice))
                    .Append(", last fill ").Append(GetGmtText(orderState.LastFillTime));
            }
            // An unset place time shows as "Placed: " with nothing after it, because GetGmtText
            // returns empty for DateTime.MinValue.
            text.AppendLine().Append("Placed: ").Append(GetGmtText(orderState.PlaceTime));
            return text.ToString();
        }

        private static string getDurationShortName(OrderDuration duration)
        {
            switch (duration)
            {
                // These codes are used both in the duration-and-fill short name and in the
                // duration text of a placed order.
                case OrderDuration.DurationDay:
                    return "DAY";
                case OrderDuration.DurationGtc:
                    return "GTC";
                case OrderDuration.DurationGtd:
                    return "GTD";
                case OrderDuration.DurationFak:
                    return "FAK";
                case OrderDuration.DurationFok:
                    return "FOK";
                case OrderDuration.DurationAto:
                    return "ATO";
                case OrderDuration.DurationAtc:
                    return "ATC";
                case OrderDuration.DurationDayGtt:
                    return "DAY+GTT";
                case OrderDuration.DurationGtt:
                    return "GTT";
                default:
                    return string.Empty;
            }
        }

        private static string formatSize(decimal value)
        {
            // "0.##########" drops trailing zeros of the decimal's scale.
            return value.ToString("0.##########", CultureInfo.CurrentCulture);
        }

        private static string formatPrice(double price)
        {
            // The current culture gives the same decimal separator as the sizes use.
            return price.ToString("G", CultureInfo.CurrentCulture);
        }

        private static bool tryParse(string value, NumberStyles styles, out decimal result)
        {
            // The result is set before the early return so that the out parameter is defined when
            // null or empty input gives false without calling decimal.TryParse.
            result = decimal.Zero;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            return decimal.TryParse(value, styles, CultureInfo.CurrentCulture, out result);
        }
    }
}
