namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// A component the host creates early, before any window of its kind, so that the component's
    /// assemblies are loaded and its static state is initialized ahead of time.
    /// </summary>
    public interface IPreloadManagerAx
    {
        /// <summary>
        /// Loads and initializes what the component's windows will need.
        /// </summary>
        void Preload();
    }
}
