using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Immutable pair of values with value equality, usable as a dictionary key.
    /// </summary>
    /// <typeparam name="TFirst">Type of the first value.</typeparam>
    /// <typeparam name="TSecond">Type of the second value.</typeparam>
    public sealed class TypedPair<TFirst, TSecond>
    {
        private readonly TFirst _first;
        private readonly TSecond _second;

        /// <summary>
        /// Creates a pair.
        /// </summary>
        public TypedPair(TFirst first, TSecond second)
        {
            _first = first;
            _second = second;
        }

        /// <summary>
        /// Gets the first value.
        /// </summary>
        public TFirst First
        {
            get { return _first; }
        }

        /// <summary>
        /// Gets the second value.
        /// </summary>
        public TSecond Second
        {
            get { return _second; }
        }

        /// <summary>
        /// Pairs are equal when both their values are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as TypedPair<TFirst, TSecond>;
            return other != null
                   && EqualityComparer<TFirst>.Default.Equals(_first, other._first)
                   && EqualityComparer<TSecond>.Default.Equals(_second, other._second);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _first), _second);
        }

        /// <summary>
        /// Returns both values, for logs.
        /// </summary>
        public override string ToString()
        {
            return new ToStringUtility(GetType()).Append("First", _first).Append("Second", _second).ToString();
        }
    }
}
