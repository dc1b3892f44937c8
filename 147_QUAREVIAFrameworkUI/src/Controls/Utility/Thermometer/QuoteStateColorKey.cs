namespace QUAREVIA.Framework.UI.Controls.Utility.Thermometer
{
    /// <summary>
    /// The background colours of a thermometer for the states of the market, set through the
    /// indexer of <see cref="ThermometerStyle"/>. "Plus" colours go with a rising price and
    /// "Minus" colours with a falling one.
    /// </summary>
    public enum QuoteStateColorKey
    {
        /// <summary>New high of the day, price rising.</summary>
        NewHighBackPricePlus,

        /// <summary>New high of the day, price falling.</summary>
        NewHighBackPriceMinus,

        /// <summary>New low of the day, price rising.</summary>
        NewLowBackPricePlus,

        /// <summary>New low of the day, price falling.</summary>
        NewLowBackPriceMinus,

        /// <summary>Market closed, price up.</summary>
        MarketClosedBackPricePlus,

        /// <summary>Market closed, price down.</summary>
        MarketClosedBackPriceMinus,

        /// <summary>Fast market, price up.</summary>
        FastMarketBackPricePlus,

        /// <summary>Fast market, price down.</summary>
        FastMarketBackPriceMinus,

        /// <summary>Bilateral (semi-open) market.</summary>
        IceBilateral,

        /// <summary>Indicative auction (semi-open) market.</summary>
        Iac
    }
}
