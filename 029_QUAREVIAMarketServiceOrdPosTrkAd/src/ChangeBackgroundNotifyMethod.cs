namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum ChangeBackgroundNotifyMethod
    {
        /// <summary>
        /// Values are numbered explicitly so each name keeps its number if members are reordered.
        /// </summary>
        HighlightBackground = 0,
        BlinkBackground = 1,
        BlinkAndHighlight = 2
    }
}
