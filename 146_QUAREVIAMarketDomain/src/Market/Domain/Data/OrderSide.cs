namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// Side of an order in the market domain. <see cref="Bid"/> is the side a quote board hands
    /// on for a buy: the board turns its Buy button into <see cref="Sell"/>, and the order manager
    /// turns <see cref="Bid"/> back into a buy order, so <see cref="Bid"/> has the value of
    /// <see cref="Sell"/>.
    /// </summary>
    public enum OrderSide
    {
        /// <summary>No side.</summary>
        Undefined = 0,

        /// <summary>Buy.</summary>
        Buy = 1,

        /// <summary>Sell.</summary>
        Sell = 2,

        /// <summary>Same as <see cref="Sell"/>.</summary>
        Bid = Sell,
    }
}
