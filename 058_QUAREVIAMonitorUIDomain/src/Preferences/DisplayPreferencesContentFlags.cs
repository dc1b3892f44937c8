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
        HighlightLastTrade = 64
    }

    #endregion
}
