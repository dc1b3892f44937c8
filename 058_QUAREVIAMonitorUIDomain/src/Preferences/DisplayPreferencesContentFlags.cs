using System;

namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
    #region enums

    /// <summary>
    /// Each value is a distinct power of two, so values combine with bitwise OR.
    /// </summary>
    [Flags]
    public enum DisplayPreferencesContentFlags
    {
        None = 0,
        ThermometerColors = 1,
        PriceColoring = 2,
        ButtonStyle = 4,
        CompactRowHeight = 8,
        TradeColoring = 16,
        ShowRowHeadersColumn = 32,
        HighlightLastTrade = 64,
        /// <summary>Latest order filters section; used by 060's InstrumentMonitorPreferencePage.</summary>
        LatestOrderFilters = 128,
        /// <summary>Panic mode section; used by 060's InstrumentMonitorPreferencePage.</summary>
        PanicMode = 256,
        /// <summary>Icebergs section; used by 060's InstrumentMonitorPreferencePage.</summary>
        Icebergs = 512,
        /// <summary>Every section; used by 060's PortfolioMonitorDisplayPageForTrading.</summary>
        AreAllEnabled = ThermometerColors | PriceColoring | ButtonStyle | CompactRowHeight | TradeColoring | ShowRowHeadersColumn | HighlightLastTrade | LatestOrderFilters | PanicMode | Icebergs,
        /// <summary>Every section but dynamic price columns, which no section shows; used by 060's PortfolioMonitorPreferencePage.</summary>
        ExceptDynamicPriceColumns = AreAllEnabled
    }

    #endregion
}
