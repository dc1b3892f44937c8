namespace QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker
{
    /// <summary>
    /// A tracked part of the application's work, bounded by a first and a last checkpoint.
    /// </summary>
    public enum DataflowSection
    {
        /// <summary>Monitor initialization.</summary>
        Initialization,

        /// <summary>Resolution of requested symbols.</summary>
        SymbolsApplying,

        /// <summary>Processing of a bunch of resolved symbols.</summary>
        SymbolBunchApplying,

        /// <summary>Refreshing of the observers.</summary>
        Refresh,

        /// <summary>DirectX painting of the grid.</summary>
        DirectX,

        /// <summary>GDI painting of the grid.</summary>
        Gdi,

        /// <summary>Update of sleeping cells.</summary>
        SleepingUpdate,

        /// <summary>Asynchronous data requests.</summary>
        AsyncRequests,

        /// <summary>Applying a commodity to the option window model.</summary>
        OptionWindowModelCommodityApplying
    }
}
