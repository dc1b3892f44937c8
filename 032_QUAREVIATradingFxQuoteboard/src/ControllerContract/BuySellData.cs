using QUAREVIA.Trading.UI.LegacyTradingControlsContract;
using BuySellButton = QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton;

namespace QUAREVIA.Trading.FxQuoteboard.ControllerContract
{
    /// <remarks>
    /// This class is not thread safe and must be accessed only from the UI thread. Properties modifying 
    /// is internalized to prevent corruption of the state of the instance. It is immutable type, do not change.
    /// </remarks>
    public sealed class BuySellData
    {
        /// <summary>
        /// IsNewData and IsNewOrderSize can be reset inside the assembly after the controller
        /// consumes the values.
        /// </summary>
        public BuySellData(string price, string volume, BuySellButton.ButtonMode buttonMode, BuySellButton.MarketDirection marketDirection, BuySellButton.LastTradeType lastTradeType, bool isNewData, decimal orderSize, bool isNewOrderSize)
        {
            Price = price;
            Volume = volume;
            ButtonMode = buttonMode;
            MarketDirection = marketDirection;
            LastTradeType = lastTradeType;
            IsNewData = isNewData;
            OrderSize = orderSize;
            IsNewOrderSize = isNewOrderSize;
        }

        public string Price { get; private set; }

        public string Volume { get; private set; }

        public BuySellButton.ButtonMode ButtonMode { get; private set; }

        public BuySellButton.MarketDirection MarketDirection { get; private set; }

        public BuySellButton.LastTradeType LastTradeType { get; private set; }

        public bool IsNewData { get; internal set; }

        public decimal OrderSize { get; private set; }
        
        public bool IsNewOrderSize { get; internal set; }

        /// <summary>
        /// Empty button: disabled, flat, order size zero, and flagged as new. A fresh instance is returned on each access.
        /// </summary>
        public static BuySellData Empty
        {
            get { return new BuySellData(string.Empty, string.Empty, BuySellButton.ButtonMode.Disabled, BuySellButton.MarketDirection.Flat, BuySellButton.LastTradeType.None, true, 0, true); }
        }
    }
}
