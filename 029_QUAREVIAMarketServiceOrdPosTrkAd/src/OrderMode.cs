namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderMode
    {
        /// <summary>
        /// Normal is the default value of this enum.
        /// </summary>
        Normal,
        Bracket,

        /// <summary>Same as Normal: the mode of a plain order (032 OrderPropertiesManager).</summary>
        Simple = Normal,

        /// <summary>Same as Normal: placed as a plain order (032 OrderPlacementManager.PlaceOrder).</summary>
        Oco = Normal,

        /// <summary>Same as Bracket: placed as a bracket order (032 OrderPlacementManager.PlaceOrder).</summary>
        Oso = Bracket,
    }
}
