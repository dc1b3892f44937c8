namespace QUAREVIA.Framework.Core.ComponentsContract
{
    /// <summary>
    /// A component that the component manager starts after all configured components are created
    /// and stops, in reverse order, when it shuts down.
    /// </summary>
    public interface IRunnableComponent
    {
        /// <summary>
        /// Starts the component's work; called once after every component has been created.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the component's work; called once during shutdown.
        /// </summary>
        void Stop();
    }
}
