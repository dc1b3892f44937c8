namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OpenCloseType
    {
        /// <summary>
        /// NotUsed is the default value of this enum.
        /// </summary>
        NotUsed,
        Optional,
        Required
    }
}
