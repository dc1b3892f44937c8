namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum CancelOrderInstruction
    {
        /// <summary>
        /// Default value, meaning no cancel instruction was chosen.
        /// </summary>
        Undefined,
        AllLegOrders,
        PrimaryLegOrders,
        TakeControlOnLegOrder,

        /// <summary>Bracket order (128 OrdPosTrkUtil).</summary>
        BracketOrder,

        /// <summary>Normal (128 OrdPosTrkUtil).</summary>
        Normal,

        /// <summary>Primitive order (128 OrdPosTrkUtil).</summary>
        PrimitiveOrder,

        /// <summary>Smart order (128 OrdPosTrkUtil).</summary>
        SmartOrder,

        /// <summary>Cancel (072 OrderRoutingManager).</summary>
        Cancel,
    }
}
