namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    /// <summary>
    /// How an order is filled besides its duration (032 OrderPropertiesManager's duration and fill
    /// policy choices).
    /// </summary>
    public enum OrderFillPolicy
    {
        /// <summary>No fill policy: what the constructors without one give.</summary>
        None,

        /// <summary>Filled whole at once or not at all.</summary>
        FillOrKill,

        /// <summary>What cannot be filled at once is passed on.</summary>
        FillAndPass
    }
}
