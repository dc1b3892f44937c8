namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// The component manager as the host (or a process of its own) drives it: it names the
    /// component configuration, then starts the configured components and at the end stops them.
    /// </summary>
    public interface IComponentManagerAx
    {
        /// <summary>
        /// Names the component configuration file; a relative name is looked up in the
        /// configuration directory, then beside the assembly. Must be called before
        /// <see cref="Startup"/>.
        /// </summary>
        void SetUpConfigurationFileName(string configurationFileName);

        /// <summary>
        /// Creates, loads and starts the configured components.
        /// </summary>
        void Startup();

        /// <summary>
        /// Tells whether the components are running.
        /// </summary>
        void IsStarted(out bool isStarted);

        /// <summary>
        /// Stops, unloads and releases the components in reverse order.
        /// </summary>
        void Shutdown();
    }
}
