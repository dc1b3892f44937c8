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

        /// <summary>Unknown (128 OrdPosTrkUtil): no extended side, the host's eoessNull.</summary>
        Unknown,

        /// <summary>Default (072 OrderRoutingManager, 032 OrderPropertiesManager): no extended side, as <see cref="Unknown"/>.</summary>
        Default = Unknown,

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
