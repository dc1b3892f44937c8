namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderMode
    {
        /// <summary>
        /// Normal is the default value of this enum.
        /// </summary>
        Normal,
        Bracket
    }
}
