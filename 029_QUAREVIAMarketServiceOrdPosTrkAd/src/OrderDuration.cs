namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderDuration
    {
        /// <summary>
        /// Default value, held when no duration was set.
        /// </summary>
        DurationUndefined,
        DurationDay,
        DurationGtc,
        DurationGtd,
        DurationFak,
        DurationFok,
        DurationAto,
        DurationAtc,
        DurationDayGtt,
        DurationGtt,

        /// <summary>All or nothing (128 ContractAccountTradingPreferences).</summary>
        AllOrNothing,

        /// <summary>Auction or cancel (128 ContractAccountTradingPreferences).</summary>
        AuctionOrCancel,

        /// <summary>Cls (128 OrdPosTrkUtil).</summary>
        Cls,

        /// <summary>DTC (128 OrdPosTrkUtil).</summary>
        DTC,

        /// <summary>Day (128 ContractAccountTradingPreferences, OrdPosTrkUtil).</summary>
        Day,

        /// <summary>EO sess (128 OrdPosTrkUtil).</summary>
        EOSess,

        /// <summary>FOK (128 OrdPosTrkUtil).</summary>
        FOK,

        /// <summary>Fill or kill (128 ContractAccountTradingPreferences).</summary>
        FillOrKill,

        /// <summary>GTC_Futures (128 OrdPosTrkUtil).</summary>
        GTC_Futures,

        /// <summary>GTC (128 OrdPosTrkUtil).</summary>
        GTC,

        /// <summary>Good through crossing (128 ContractAccountTradingPreferences).</summary>
        GoodThroughCrossing,

        /// <summary>Good till cancel (128 ContractAccountTradingPreferences).</summary>
        GoodTillCancel,

        /// <summary>Good till date (128 ContractAccountTradingPreferences).</summary>
        GoodTillDate,

        /// <summary>Good till session (128 ContractAccountTradingPreferences).</summary>
        GoodTillSession,

        /// <summary>IOC (128 OrdPosTrkUtil).</summary>
        IOC,

        /// <summary>Immediate or cancel (128 ContractAccountTradingPreferences).</summary>
        ImmediateOrCancel,

        /// <summary>Opg (128 OrdPosTrkUtil).</summary>
        Opg,

        /// <summary>Plus x (128 OrdPosTrkUtil).</summary>
        PlusX,

        /// <summary>Simple good till cancel (128 ContractAccountTradingPreferences).</summary>
        SimpleGoodTillCancel,
    }
}
