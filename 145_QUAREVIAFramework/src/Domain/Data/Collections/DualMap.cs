using System;
using System.Collections;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Framework.Domain.Data.Collections
{
    /// <summary>
    /// A one-to-one map that can be read in both directions. Keys and values are both unique; one
    /// value may be null.
    /// </summary>
    /// <typeparam name="TKey">Type of the keys.</typeparam>
    /// <typeparam name="TValue">Type of the values.</typeparam>
    public class DualMap<TKey, TValue> : IReadOnlyDualMap<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _valuesByKey = new Dictionary<TKey, TValue>();
        private readonly Dictionary<TValue, TKey> _keysByValue = new Dictionary<TValue, TKey>();
        private bool _hasNullValue;
        private TKey _keyOfNullValue;

        /// <inheritdoc />
        public TValue this[TKey key]
        {
            get { return _valuesByKey[key]; }
        }

        /// <inheritdoc />
        public TKey this[TValue value]
        {
            get { return GetKey(value); }
        }

        /// <inheritdoc />
        public ICollection<TKey> Keys
        {
            get { return _valuesByKey.Keys; }
        }

        /// <inheritdoc />
        public ICollection<TValue> Values
        {
            get { return _valuesByKey.Values; }
        }

        /// <summary>
        /// Adds a pair.
        /// </summary>
        /// <exception cref="ArgumentException">The key or the value is already in the map.</exception>
        public void Add(TKey key, TValue value)
        {
            TKey existingKey;
            if (TryGetKey(value, out existingKey))
                throw new ArgumentException(string.Format("The value {0} is already in the map.", value), "value");

            _valuesByKey.Add(key, value);
            if (value == null)
            {
                _hasNullValue = true;
                _keyOfNullValue = key;
            }
            else
            {
                _keysByValue.Add(value, key);
            }
        }

        /// <summary>
        /// Removes a key and its value.
        /// </summary>
        /// <returns>True when the key was in the map.</returns>
        public bool Remove(TKey key)
        {
            TValue value;
            if (!_valuesByKey.TryGetValue(key, out value))
                return false;

            _valuesByKey.Remove(key);
            if (value == null)
            {
                _hasNullValue = false;
                _keyOfNullValue = default(TKey);
            }
            else
            {
                _keysByValue.Remove(value);
            }
            return true;
        }

        /// <summary>
        /// Removes all pairs.
        /// </summary>
        public void Clear()
        {
            _valuesByKey.Clear();
            _keysByValue.Clear();
            _hasNullValue = false;
            _keyOfNullValue = default(TKey);
        }

        /// <inheritdoc />
        public bool TryGetValue(TKey key, out TValue value)
        {
            return _valuesByKey.TryGetValue(key, out value);
        }

        /// <inheritdoc />
        public bool TryGetKey(TValue value, out TKey key)
        {
            if (value == null)
            {
                key = _keyOfNullValue;
                return _hasNullValue;
            }
            return _keysByValue.TryGetValue(value, out key);
        }

        /// <inheritdoc />
        public TKey GetKey(TValue value)
        {
            TKey key;
            if (!TryGetKey(value, out key))
                throw new KeyNotFoundException(string.Format("The value {0} is not in the map.", value));
            return key;
        }

        /// <summary>
        /// Enumerates the pairs.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _valuesByKey.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
