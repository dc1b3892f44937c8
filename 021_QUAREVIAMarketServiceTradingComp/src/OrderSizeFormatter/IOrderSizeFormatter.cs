using System;

namespace QUAREVIA.Market.Service.TradingComponentsContract.OrderSizeFormatter
{
    /// <summary>
    /// Exposes the means of formatting of order and position related values.
    /// </summary>
    public interface IOrderSizeFormatter : IDisposable
    {
        /// <summary>
        /// Occurs when formatting parameters are changed
        /// </summary>
        event EventHandler FormatParametersChanged;

        /// <summary>
        /// Occurs when data received from the server
        /// </summary>
        event EventHandler DataIsAvailable;

        /// <summary>
        /// Converts specified order size to result order size without any leading symbols using information about precision of fractional part and value of order size minimum tick
        /// </summary>
        /// <param name="orderSize">Specified order size that should be converted.</param>
        /// <param name="maxLength">Maximum length of result value.</param>
        /// <returns>Result value of given order size.</returns>
        string FormatOrderSizePlain(decimal orderSize, ushort maxLength);

        /// <summary>
        /// Used for adding new order size of specified value and distance of minimum size increment from current order size with order size checking if it's not less than value of order size minimum tick.
        /// </summary>
        /// <param name="currentOrderSize">Current order size.</param>
        /// <param name="distance">Distance of minimum size increment from current order size.</param>
        /// <param name="maxLength">Maximum length of result value.</param>
        /// <returns>New order size of specified value and distance of minimum size increment from current order size.</returns>
        decimal GetOrderSizeAtDistanceFromCurrent(decimal currentOrderSize, int distance, ushort maxLength);

        /// <summary>
        /// Auxiliary function for formatting an order size from string to decimal by interpreting a specified formatted string value.
        /// </summary>
        /// <param name="formattedOrderSize">Specified formatted order size.</param>
        /// <param name="orderSize">Order size.</param>
        /// <returns><c>True</c> if <paramref name="formattedOrderSize"/> is in a valid format; <c>false</c> otherwise.</returns>
        /// <remarks>We suppose that we don't know fractional part length of buy/sell order size.</remarks>
        bool TryParseOrderSize(string formattedOrderSize, out decimal orderSize);

        /// <summary>
        /// Checks whether fractional part length is equal to zero or not for a sell/buy order size.
        /// </summary>
        /// <returns><c>True</c> if fractional part length for a sell/buy order size not equal zero; <c>false</c> otherwise.</returns>
        bool IsFractionalVolume();
    }
}
