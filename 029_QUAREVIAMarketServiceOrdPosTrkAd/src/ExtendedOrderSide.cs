namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum ExtendedOrderSide
    {
        /// <summary>
        /// Default value, meaning no extended side was set.
        /// </summary>
        Undefined,
        Short,

        /// <summary>Sell short (128 OrdPosTrkUtil).</summary>
        SellShort,

        /// <summary>Unknown (128 OrdPosTrkUtil).</summary>
        Unknown,

        /// <summary>Default (072 OrderRoutingManager).</summary>
        Default,

        /// <summary>Long, undisclosed (032 OrderPropertiesManager).</summary>
        LongUndisclosed,

        /// <summary>Long, actual (032 OrderPropertiesManager).</summary>
        LongActual,

        /// <summary>Short, actual (032 OrderPropertiesManager).</summary>
        ShortActual,

        /// <summary>Short, exempt (032 OrderPropertiesManager).</summary>
        ShortExempt,
    }
}
