namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// Where the host places a window a component asks it to open.
    /// </summary>
    public enum CreateWindowModeAx
    {
        /// <summary>Always a new window embedded in the current page.</summary>
        EmbeddedAlways,

        /// <summary>An existing window of the same kind if there is one, otherwise a new external window.</summary>
        ReuseOrCreateExternal
    }
}
