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

        /// <summary>EO sess (128 OrdPosTrkUtil).</summary>
        EOSess,

        /// <summary>GTC_Futures (128 OrdPosTrkUtil).</summary>
        GTC_Futures,

        /// <summary>Good through crossing (128 ContractAccountTradingPreferences).</summary>
        GoodThroughCrossing,

        /// <summary>Good till session (128 ContractAccountTradingPreferences).</summary>
        GoodTillSession,

        /// <summary>Opg (128 OrdPosTrkUtil).</summary>
        Opg,

        /// <summary>Plus x (128 OrdPosTrkUtil).</summary>
        PlusX,

        /// <summary>Simple good till cancel (128 ContractAccountTradingPreferences).</summary>
        SimpleGoodTillCancel,

        /// <summary>Same as DurationDay (128 ContractAccountTradingPreferences, OrdPosTrkUtil).</summary>
        Day = DurationDay,

        /// <summary>Same as DurationGtc (128 OrdPosTrkUtil).</summary>
        GTC = DurationGtc,

        /// <summary>Same as DurationGtc (128 ContractAccountTradingPreferences).</summary>
        GoodTillCancel = DurationGtc,

        /// <summary>Same as DurationFok (128 OrdPosTrkUtil).</summary>
        FOK = DurationFok,

        /// <summary>Same as DurationFok (128 ContractAccountTradingPreferences).</summary>
        FillOrKill = DurationFok,

        /// <summary>Same as DurationFak, immediate or cancel (128 OrdPosTrkUtil).</summary>
        IOC = DurationFak,

        /// <summary>Same as DurationFak (128 ContractAccountTradingPreferences).</summary>
        ImmediateOrCancel = DurationFak,

        /// <summary>Same as DurationGtd (128 ContractAccountTradingPreferences).</summary>
        GoodTillDate = DurationGtd,

        /// <summary>Same as DurationGtc (032 OrderPlacementManager).</summary>
        DurationGTC = DurationGtc,

        /// <summary>Same as DurationDay (032 OrderPlacementManager).</summary>
        DURATIONDAY = DurationDay,

        /// <summary>Good till a date and time (032 OrderPropertiesManager).</summary>
        GoodTillDateTime = SimpleGoodTillCancel + 1,

        /// <summary>Good for a period of time (032 OrderPropertiesManager).</summary>
        GoodForTimePeriod = SimpleGoodTillCancel + 2,

        /// <summary>All normal settlement sessions (032 OrderPropertiesManager).</summary>
        AllNormalSettlementSessions = SimpleGoodTillCancel + 3,

        /// <summary>The next normal settlement session (032 OrderPropertiesManager).</summary>
        NextNormalSettlementSession = SimpleGoodTillCancel + 4,

        /// <summary>The next market-wide trading session (032 OrderPropertiesManager).</summary>
        NextMarketWideTradingSession = SimpleGoodTillCancel + 5,
    }
}
