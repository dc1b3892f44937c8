namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Side of a price. There are three values: <see cref="None"/>, <see cref="Bid"/> and
    /// <see cref="Ask"/>; the other names are synonyms that the components use for them and have
    /// the same values. The values are the codes of the market data rows.
    /// </summary>
    public enum PriceType
    {
        /// <summary>
        /// No price side.
        /// </summary>
        None = 0,

        /// <summary>
        /// Bid side: the price buyers pay.
        /// </summary>
        Bid = 1,

        /// <summary>
        /// Ask (offer) side: the price sellers ask.
        /// </summary>
        Ask = 2,

        #region Synonyms of None

        /// <summary>Same as <see cref="None"/>.</summary>
        Undefined = None,
        /// <summary>Same as <see cref="None"/>.</summary>
        Unknown = None,
        /// <summary>Same as <see cref="None"/>.</summary>
        NA = None,
        /// <summary>Same as <see cref="None"/>.</summary>
        PriceTypeNone = None,
        /// <summary>Same as <see cref="None"/>.</summary>
        Invalid = None,

        #endregion

        #region Synonyms of Bid

        /// <summary>Same as <see cref="Bid"/>.</summary>
        BestBid = Bid,
        /// <summary>Same as <see cref="Bid"/>.</summary>
        BestBidOrderPrice = Bid,
        /// <summary>Same as <see cref="Bid"/>.</summary>
        CustomBidPrice = Bid,
        /// <summary>Same as <see cref="Bid"/>.</summary>
        BUY = Bid,
        /// <summary>Same as <see cref="Bid"/>.</summary>
        TradableBidAskPair = Bid,

        #endregion

        #region Synonyms of Ask

        /// <summary>Same as <see cref="Ask"/>.</summary>
        BestAsk = Ask,
        /// <summary>Same as <see cref="Ask"/>.</summary>
        BestAskOrderPrice = Ask,
        /// <summary>Same as <see cref="Ask"/>.</summary>
        CustomAskPrice = Ask,
        /// <summary>Same as <see cref="Ask"/>.</summary>
        SELL = Ask,
        /// <summary>Same as <see cref="Ask"/>.</summary>
        Offer = Ask,
        /// <summary>Same as <see cref="Ask"/>.</summary>
        LastTradeBidAskPair = Ask,

        #endregion
    }
}
