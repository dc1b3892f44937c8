namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// Provides the state of an observed data source and tells when it changes.
    /// </summary>
    public interface IObserverStateProvider
    {
        /// <summary>
        /// Occurs when the state changes.
        /// </summary>
        event DataEventHandler<ObserverState> StateChanged;

        /// <summary>
        /// Gets the current state.
        /// </summary>
        ObserverState GetState();
    }
}
