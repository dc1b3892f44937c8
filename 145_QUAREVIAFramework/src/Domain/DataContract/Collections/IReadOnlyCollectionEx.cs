using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Domain.DataContract.Collections
{
    /// <summary>
    /// A read-only view of a collection that tells when its content changes.
    /// </summary>
    /// <typeparam name="T">Type of the items.</typeparam>
    public interface IReadOnlyCollectionEx<T> : IEnumerable<T>
    {
        /// <summary>
        /// Occurs when the whole content has been replaced.
        /// </summary>
        event EventHandler CollectionReplaced;

        /// <summary>
        /// Occurs when an item has been added, removed or replaced, or the collection cleared.
        /// </summary>
        event EventHandler ItemOperationCompleted;
    }
}
