namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// Observes a data source: holds its last value and state and tells when either changes.
    /// The owner releases it when done.
    /// </summary>
    /// <typeparam name="T">Type of the observed value.</typeparam>
    public interface IObserver<T> : IObserverStateProvider, IReleasable
    {
        /// <summary>
        /// Occurs when the last value changes.
        /// </summary>
        event DataEventHandler<T> LastChanged;

        /// <summary>
        /// Gets the last observed value.
        /// </summary>
        T GetLast();
    }
}
