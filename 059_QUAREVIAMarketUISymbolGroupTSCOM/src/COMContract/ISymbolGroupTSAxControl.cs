namespace QUAREVIA.Market.UI.SymbolGroupTS.COMContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// What the host of the symbol-group time and sales control calls on it: its host, its
    /// properties, the minimum frame size, and the trades it shows.
    /// </summary>
    [ComVisible(true)]
    public interface ISymbolGroupTSAxControl
    {
        /// <summary>Sets the host that receives the control's requests.</summary>
        void SetHost(ISymbolGroupTSHost host);

        /// <summary>Applies the display properties.</summary>
        void SetProperties(SymbolGroupTSProperties i_Properties);

        /// <summary>Returns the display properties.</summary>
        SymbolGroupTSProperties GetProperties();

        /// <summary>Returns the smallest frame the control can be shown in.</summary>
        void GetMinFrameSize(out long width, out long height);

        /// <summary>Removes all trades.</summary>
        void ClearTrades();

        /// <summary>Adds trades to those shown.</summary>
        void AddTrades(TradeInfo[] comTrades, int size);

        /// <summary>Returns the number of trades held.</summary>
        long GetTradesCount();

        /// <summary>Sets the offset, in minutes, of the time zone trade times are shown in.</summary>
        void SetTimeZone(int offset);
    }
}
