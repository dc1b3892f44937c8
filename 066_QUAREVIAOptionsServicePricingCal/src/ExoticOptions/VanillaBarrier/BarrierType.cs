namespace QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.VanillaBarrier
{
    /// <summary>
    /// Barrier type
    /// </summary>
    public enum BarrierType : byte
    {
        /// <summary>
        /// Down and In
        /// </summary>
        DownAndIn = 0,

        /// <summary>
        /// Down and Out
        /// </summary>
        DownAndOut,

        /// <summary>
        /// Up and In
        /// </summary>
        UpAndIn,

        /// <summary>
        /// Up and Out
        /// </summary>
        UpAndOut
    }
}
