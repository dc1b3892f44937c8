namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// Undefined is 0, the default, and is kept apart from Buy and Sell.
    /// </summary>
    public enum TradeSide
    {
        Undefined,
        Buy,
        Sell,
        /// <summary>Used by 143's HideColumnsDialogController.</summary>
        SideUnspecified = Undefined,
        /// <summary>Used by 143's HideColumnsDialogController.</summary>
        BuySide = Buy,
        /// <summary>Used by 143's HideColumnsDialogController.</summary>
        SellSide = Sell
    }
}
