namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// Holds the refreshable items that take part in the refresh cycles.
    /// </summary>
    public interface IRefreshableItemsRepository
    {
        /// <summary>
        /// Adds an item to the refresh cycles.
        /// </summary>
        /// <param name="item">Item to add.</param>
        void Add(IRefreshable item);

        /// <summary>
        /// Removes an item from the refresh cycles.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        void Remove(IRefreshable item);
    }
}
