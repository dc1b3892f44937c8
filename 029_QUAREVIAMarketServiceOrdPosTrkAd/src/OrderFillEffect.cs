namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderFillEffect
    {
        /// <summary>
        /// Default value; Auto is one of the choices IOrdPosTrkUtility can include or leave out of
        /// its list of fill effects.
        /// </summary>
        Undefined,
        Open,
        Close,
        CloseYesterday,
        Auto
    }
}
