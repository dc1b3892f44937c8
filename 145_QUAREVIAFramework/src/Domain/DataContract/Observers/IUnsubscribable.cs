namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// A subscription that can be cancelled at its source.
    /// </summary>
    public interface IUnsubscribable
    {
        /// <summary>
        /// Cancels the subscription at its source.
        /// </summary>
        void Unsubscribe();
    }
}
