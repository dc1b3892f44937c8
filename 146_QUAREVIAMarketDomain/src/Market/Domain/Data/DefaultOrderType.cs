namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// Type of a default order placed from a monitor. There are four types: <see cref="Limit"/>,
    /// <see cref="Stop"/>, <see cref="Market"/> (placed with limit defaults at a price that
    /// crosses the market) and <see cref="Sweep"/> (the caption of a sweep button); the other
    /// names are synonyms that the components use for them and have the same values.
    /// </summary>
    public enum DefaultOrderType
    {
        /// <summary>Limit order.</summary>
        Limit = 0,

        /// <summary>Stop order.</summary>
        Stop = 1,

        /// <summary>Order that crosses the market, placed with limit defaults.</summary>
        Market = 2,

        /// <summary>Sweep order, shown on sweep buttons.</summary>
        Sweep = 3,

        /// <summary>Same as <see cref="Market"/>: a limit order for the whole book volume up to a price.</summary>
        SweepLimit = Market,

        /// <summary>Same as <see cref="Market"/>.</summary>
        Ioc = Market,

        /// <summary>Same as <see cref="Limit"/>.</summary>
        BestBidLimit = Limit,

        /// <summary>Same as <see cref="Stop"/>.</summary>
        BestAskLimit = Stop,

        /// <summary>Same as <see cref="Market"/>.</summary>
        CurrentBidLimit = Market,
    }
}
