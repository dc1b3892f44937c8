namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// Kind of a <see cref="RecalculationMode"/>; the values are archived and are the host codes.
    /// </summary>
    public enum RecalculationModeCode
    {
        /// <summary>
        /// Calculated once, never recalculated.
        /// </summary>
        NoUpdates = 0,

        /// <summary>
        /// Recalculated on every tick.
        /// </summary>
        EveryTick = 1,

        /// <summary>
        /// Recalculated when a bar ends.
        /// </summary>
        EndOfBar = 2,

        /// <summary>
        /// Recalculated when a bar ends and after every period of seconds.
        /// </summary>
        EndOfBarAndPeriod = 3,
    }
}
