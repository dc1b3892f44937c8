namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum AggressiveFlag
    {
        /// <summary>
        /// Default value, meaning no flag was set.
        /// </summary>
        Undefined,
        Aggressive,
        Passive,

        /// <summary>No (128 OrdPosTrkUtil).</summary>
        No,

        /// <summary>Unknown (128 OrdPosTrkUtil).</summary>
        Unknown,

        /// <summary>Yes (128 OrdPosTrkUtil).</summary>
        Yes,

        /// <summary>HighAggression (072 OrdersUtility).</summary>
        HighAggression,

        /// <summary>SemiAggressive (072 OrdersUtility).</summary>
        SemiAggressive,

        /// <summary>Not set, as <see cref="Undefined"/> (072 OrdersUtility).</summary>
        NotSet = Undefined,
    }
}
