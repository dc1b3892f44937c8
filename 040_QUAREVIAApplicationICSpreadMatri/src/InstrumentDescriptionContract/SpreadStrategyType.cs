namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescriptionContract
{
    /// <summary>
    /// Values rely on declaration order from 0; inserting a member renumbers every member after it.
    /// </summary>
    public enum SpreadStrategyType
    {
        //Calendar Spreads
        // Calendar strategy type
        Calendar = 0,
        // Reduce tick strategy type
        ReducedTick,
        // Reverse Calendar strategy type
        ReversedCalendar,

        //Intra Spreads
        // Butterfly strategy type
        Butterfly,
        // Condor strategy type
        Condor,
        // Calendar of legs in the same currency (SpreadMatrixModel)
        CalendarSameCurrency
    }
}
