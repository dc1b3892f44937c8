namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum ChangeBackgroundNotifyMethod
    {
        /// <summary>
        /// Values are numbered explicitly so each name keeps its number if members are reordered.
        /// </summary>
        HighlightBackground = 0,
        BlinkBackground = 1,
        BlinkAndHighlight = 2,
        /// <summary>Used by 143's TradingNotificationsManager.</summary>
        Highlight = HighlightBackground,
        /// <summary>Used by 143's TradingNotificationsManager.</summary>
        Blinking = BlinkBackground,
        /// <summary>Used by 143's TradingNotificationsManager.</summary>
        Composite = BlinkAndHighlight
    }
}
