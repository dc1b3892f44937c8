namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum ExtendedOrderSide
    {
        /// <summary>
        /// Default value, meaning no extended side was set.
        /// </summary>
        Undefined,
        Short,

        /// <summary>Long, undisclosed (032 OrderPropertiesManager).</summary>
        LongUndisclosed,

        /// <summary>Long, actual (032 OrderPropertiesManager).</summary>
        LongActual,

        /// <summary>Short, actual (032 OrderPropertiesManager).</summary>
        ShortActual,

        /// <summary>Short, exempt (032 OrderPropertiesManager).</summary>
        ShortExempt,

        /// <summary>Sell short (128 OrdPosTrkUtil, the host's eOM_ES_Sell_Short): <see cref="Short"/>.</summary>
        SellShort = Short,

        /// <summary>Unknown (128 OrdPosTrkUtil, the host's eOM_ES_Unknown): no extended side, <see cref="Undefined"/>.</summary>
        Unknown = Undefined,

        /// <summary>Default (072 OrderRoutingManager, 032 OrderPropertiesManager): no extended side, <see cref="Undefined"/>.</summary>
        Default = Undefined,
    }
}
