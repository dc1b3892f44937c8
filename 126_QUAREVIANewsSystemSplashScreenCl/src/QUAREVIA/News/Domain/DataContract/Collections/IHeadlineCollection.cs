namespace QUAREVIA.News.Domain.DataContract.Collections
{
    /// <summary>
    /// The headlines that answer one headline request.
    /// </summary>
    public interface IHeadlineCollection
    {
        /// <summary>
        /// Number of headlines in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Copies the headlines into <paramref name="array"/>, starting at <paramref name="index"/>.
        /// </summary>
        void CopyTo(IHeadline[] array, int index);
    }
}
