using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Domain.Data.Output
{
    /// <summary>
    /// A value of an output together with its formatted text. Compared by value, so a consumer
    /// can tell a new value from the one it shows.
    /// </summary>
    public sealed class OutputData<T> : IEquatable<OutputData<T>>, IComparable<OutputData<T>>
    {
        private readonly T _value;
        private readonly string _formattedValue;

        /// <summary>
        /// Creates the data.
        /// </summary>
        public OutputData(T value, string formattedValue)
        {
            _value = value;
            _formattedValue = formattedValue;
        }

        /// <summary>Gets the value.</summary>
        public T Value
        {
            get { return _value; }
        }

        /// <summary>Gets the value as text for display.</summary>
        public string FormattedValue
        {
            get { return _formattedValue; }
        }

        /// <inheritdoc/>
        public bool Equals(OutputData<T> other)
        {
            return other != null
                && EqualityComparer<T>.Default.Equals(_value, other._value)
                && string.Equals(_formattedValue, other._formattedValue, StringComparison.Ordinal);
        }

        /// <inheritdoc/>
        public int CompareTo(OutputData<T> other)
        {
            return other == null ? 1 : Comparer<T>.Default.Compare(_value, other._value);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return Equals(obj as OutputData<T>);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _value), _formattedValue);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return _formattedValue;
        }
    }
}
