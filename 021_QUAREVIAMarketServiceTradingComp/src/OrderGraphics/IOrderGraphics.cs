using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics
{
    /// <summary>
    /// Exposes the means of getting icons for visualization of orders in trading components.
    /// </summary>
    public interface IOrderGraphics
    {
        /// <summary>
        /// Gets <see cref="IOrderTypeIconAccessor"/> for order using it's order state.
        /// </summary>
        /// <param name="orderState">Order state.</param>
        /// <param name="isStacked">Indicates is orders on the same price are stack.</param>
        /// <param name="isDisabled">Indicates is order disabled</param>
        IOrderTypeIconAccessor GetOrderTypeIconsAccessor(IOrderState orderState, bool isStacked, bool isDisabled = false);

        /// <summary>
        /// Gets <see cref="IOrderTypeIconAccessor"/> for order using it's order placement data.
        /// </summary>
        /// <param name="orderPlacementData">Order placement data.</param>
        /// <param name="isStacked">Indicates is orders on the same price are stack.</param>
        /// <param name="isDisabled">Indicates is order disabled</param>
        IOrderTypeIconAccessor GetOrderTypeIconsAccessor(OrderPlacementData orderPlacementData, bool isStacked, bool isDisabled = false);

        /// <summary>
        /// Gets order info icon which describes some important flags of given order states.
        /// </summary>
        /// <param name="orderStates">Order states to visualize.</param>
        /// <returns>Order info icon.</returns>
        Image GetOrderInfoIcon(IEnumerable<IOrderState> orderStates);

        /// <summary>
        /// Gets short name of order type described by given order parameters.
        /// </summary>
        /// <param name="orderParameters">Order parameters.</param>
        /// <returns>Short name of order type described by given order parameters.</returns>
        string GetOrderTypeShortName(OrderParameters orderParameters);

        /// <summary>
        /// Gets short name of given order duration and fill policy.
        /// </summary>
        /// <param name="orderDurationAndFillPolicy">Order duration and fill policy.</param>
        /// <returns>Short name of given order duration and fill policy.</returns>
        string GetOrderDurationAndFillPolicyShortName(OrderDurationAndFillPolicy orderDurationAndFillPolicy);

        /// <summary>
        /// Gets short name of given order mode.
        /// </summary>
        /// <param name="orderMode">Order mode.</param>
        /// <returns>Short name of given order mode.</returns>
        string GetOrderModeShortName(OrderMode orderMode);

        /// <summary>
        /// Gets order speculation type name for the specified speculation type.
        /// </summary>
        /// <param name="speculationType">Speculation type.</param>
        /// <returns>Order speculation type name.</returns>
        string GetOrderSpeculationTypeName(OrderSpeculationType speculationType);

        /// <summary>
        /// Gets order fill effect name for the specified fill effect.
        /// </summary>
        /// <param name="fillEffect">Order fill effect.</param>
        /// <returns>Order fill effect name.</returns>
        string GetOrderFillEffectName(OrderFillEffect fillEffect);

        /// <summary>
        /// Gets extended order side name for the specified extended order side.
        /// </summary>
        /// <param name="extendedOrderSide">Extended order side.</param>
        /// <returns>Extended order side name.</returns>
        string GetExtendedOrderSideName(ExtendedOrderSide extendedOrderSide);

        /// <summary>
        /// Gets icon for Scroll to Order button depending from order type.
        /// </summary>
        /// <param name="orderType">Order type.</param>
        /// <returns>Icon for Scroll to Order button.</returns>
        Image GetScrollToOrderIcon(OrderType orderType);

        /// <summary>
        /// Gets icon for filled orders.
        /// </summary>
        /// <returns>Icon for filled order.</returns>
        Image GetFilledOrderIcon();

        /// <summary>
        /// Creates tooltip for given order state.
        /// </summary>
        /// <param name="orderState">Order state for tooltip.</param>
        /// <returns>Order tooltip provider.</returns>
        IOrderTooltipProvider CreateTooltipProvider(IOrderState orderState);

        /// <summary>
        /// The order duration text.
        /// </summary>
        /// <param name="orderState">
        /// The order state.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        string GetOrderDurationText(IOrderState orderState);

        /// <summary>
        /// The order side text.
        /// </summary>
        /// <param name="orderState">
        /// The order state.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        string GetOrderSideText(IOrderState orderState);

        /// <summary>
        /// The order type text.
        /// </summary>
        /// <param name="orderState">
        /// The order state.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        string GetOrderTypeText(IOrderState orderState);

        /// <summary>
        /// The order size text.
        /// </summary>
        /// <param name="orderState">
        /// The order state.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        string GetOrderSizeText(IOrderState orderState);

        /// <summary>
        /// The order remaining size text.
        /// </summary>
        /// <param name="orderState">
        /// The order state.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        string GetOrderRemainingSizeText(IOrderState orderState);
        
        /// <summary>
        /// The order status text.
        /// </summary>
        /// <param name="orderState">
        /// The order state.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        string GetOrderStatusText(IOrderState orderState);
        
        /// <summary>
        /// Formats the given GMT time as display text, like the other Get…Text members.
        /// </summary>
        string GetGmtText(System.DateTime gmt);

        /// <summary>
        /// Gets the color associated with a synthetic strategy contract
        /// </summary>
        Color GetSyntheticStrategyColor(string contract);

        /// <summary>
        /// Converts specified order size to string using information about precision of fractional part and value of order size minimum tick.
        /// </summary>
        /// <param name="value">Order size.</param>
        /// <param name="maxLength">The maximum length for formatted order size (i.e. required width of output cell).</param>
        /// <param name="fractionalPartLength">Fractional part length.</param>
        /// <returns>String that represents specified order size.</returns>
        string FormatOrderSize(decimal value, int maxLength, int fractionalPartLength);

        /// <summary>
        /// Converts specified order size to result string without any leading symbols.
        /// </summary>
        /// <param name="value">Order size.</param>
        /// <param name="maxLength">The maximum length for formatted order size (i.e. required width of output cell).</param>
        /// <param name="fractionalPartLength">Fractional part length.</param>
        /// <returns>String that represents specified order size.</returns>
        string FormatOrderSizePlain(decimal value, int maxLength, int fractionalPartLength);

        /// <summary>
        /// Converts specified position volume to string using information about precision of fractional part and value of order size minimum tick.
        /// </summary>
        /// <param name="value">Position volume to be formatted.</param>
        /// <param name="maxLength">The maximum length for formatted position volume (i.e. required width of output cell).</param>
        /// <param name="fractionalPartLength">Fractional part length.</param>
        /// <returns>String that represents specified position volume.</returns>
        string FormatPositionVolume(decimal value, int maxLength, int fractionalPartLength);

        /// <summary>
        /// Converts a string representation of order size to its decimal equivalent.
        /// </summary>
        /// <param name="value">String to convert.</param>
        /// <param name="result">When this method returns, contains a decimal number that is equivalent to the numeric value contained in <paramref name="value"/>, if the conversion succeeded, or zero if the conversion failed.</param>
        /// <returns><c>true</c> if the value of <paramref name="value"/> parameter was successfully converted; otherwise, <c>false</c>.</returns>
        bool TryParseOrderSize(string value, out decimal result);

        /// <summary>
        /// Converts a string representation of position volume to its decimal equivalent.
        /// </summary>
        /// <param name="value">String to convert.</param>
        /// <param name="result">When this method returns, contains a decimal number that is equivalent to the numeric value contained in <paramref name="value"/>, if the conversion succeeded, or zero if the conversion failed.</param>
        /// <returns><c>true</c> if the value of <paramref name="value"/> parameter was successfully converted; otherwise, <c>false</c>.</returns>
        bool TryParsePositionVolume(string value, out decimal result);

        /// <summary>
        /// Increments given order size using formatting auxiliary function.
        /// </summary>
        /// <param name="value">Order size to increment.</param>
        /// <param name="distance">The distance for increment.</param>
        /// <param name="maxLength">The maximum length for formatted order size (i.e. required width of output cell).</param>
        /// <param name="fractionalPartLength">Fractional part length.</param>
        /// <param name="minSizeIncrement">Minimum size increment.</param>
        decimal IncrementOrderSize(decimal value, int distance, int maxLength, int fractionalPartLength, decimal minSizeIncrement);
    }
}
