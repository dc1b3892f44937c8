namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// An item whose data is taken over in refresh cycles: first every item refreshes, then every
    /// item notifies its listeners.
    /// </summary>
    public interface IRefreshable
    {
        /// <summary>
        /// Takes over the data gathered since the previous refresh.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Tells the listeners about what the last refresh changed.
        /// </summary>
        void NotifyListeners();
    }
}
