using System.Collections.Generic;

namespace QUAREVIA.Framework.Domain.DataContract.Collections
{
    /// <summary>
    /// A one-to-one map that can be read in both directions: from key to value and from value to
    /// key.
    /// </summary>
    /// <typeparam name="TKey">Type of the keys.</typeparam>
    /// <typeparam name="TValue">Type of the values.</typeparam>
    public interface IReadOnlyDualMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        /// <summary>
        /// Gets the value of a key that is in the map.
        /// </summary>
        /// <exception cref="KeyNotFoundException">The key is not in the map.</exception>
        TValue this[TKey key] { get; }

        /// <summary>
        /// Gets the key of a value that is in the map.
        /// </summary>
        /// <exception cref="KeyNotFoundException">The value is not in the map.</exception>
        TKey this[TValue value] { get; }

        /// <summary>
        /// Gets the keys.
        /// </summary>
        ICollection<TKey> Keys { get; }

        /// <summary>
        /// Gets the values.
        /// </summary>
        ICollection<TValue> Values { get; }

        /// <summary>
        /// Gets the value of a key.
        /// </summary>
        /// <returns>True when the key is in the map.</returns>
        bool TryGetValue(TKey key, out TValue value);

        /// <summary>
        /// Gets the key of a value.
        /// </summary>
        /// <returns>True when the value is in the map.</returns>
        bool TryGetKey(TValue value, out TKey key);

        /// <summary>
        /// Gets the key of a value that is in the map.
        /// </summary>
        /// <exception cref="KeyNotFoundException">The value is not in the map.</exception>
        TKey GetKey(TValue value);
    }
}
