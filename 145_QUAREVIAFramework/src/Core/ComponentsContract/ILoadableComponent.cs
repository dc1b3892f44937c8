namespace QUAREVIA.Framework.Core.ComponentsContract
{
    /// <summary>
    /// A component that the component manager loads right after creation (before any component is
    /// started) and unloads after the runnable components have been stopped.
    /// </summary>
    public interface ILoadableComponent
    {
        /// <summary>
        /// Loads the component.
        /// </summary>
        void Load();

        /// <summary>
        /// Unloads the component and releases what Load acquired.
        /// </summary>
        void Unload();
    }
}
