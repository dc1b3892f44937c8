namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// Represents information about changing of current Order Size and its increment/decrement steps.
    /// </summary>
    public sealed class OrderSizeChangeInfo
    {
        /// <summary>
        /// The size travels as display text, not a number. Distance is stored unchecked, so zero or
        /// negative steps reach the consumer as given.
        /// </summary>
        public OrderSizeChangeInfo(string currentOrderSizeText, int distance)
        {
            CurrentOrderSizeText = currentOrderSizeText;
            Distance = distance;
        }

        /// <summary>
        /// The Order Size text.
        /// </summary>
        public string CurrentOrderSizeText { get; private set; }

        /// <summary>
        /// Distance between order size values.
        /// </summary>
        public int Distance { get; private set; }
    }
}
