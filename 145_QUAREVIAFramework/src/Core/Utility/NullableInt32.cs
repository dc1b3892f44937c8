using System;
using System.Globalization;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// An Int32 that may be absent, with the mapping to and from database values: SQL NULL
    /// (<see cref="DBNull"/>) is <see cref="Null"/>. The default value is <see cref="Null"/>.
    /// </summary>
    [Serializable]
    public struct NullableInt32 : IEquatable<NullableInt32>
    {
        /// <summary>The absent value.</summary>
        public static readonly NullableInt32 Null = new NullableInt32();

        private readonly int _value;
        private readonly bool _hasValue;

        /// <summary>Creates a present value.</summary>
        public NullableInt32(int value)
        {
            _value = value;
            _hasValue = true;
        }

        /// <summary>Whether a value is present.</summary>
        public bool HasValue
        {
            get { return _hasValue; }
        }

        /// <summary>Whether the value is absent.</summary>
        public bool IsNull
        {
            get { return !_hasValue; }
        }

        /// <summary>The value; throws <see cref="InvalidOperationException"/> when it is absent.</summary>
        public int Value
        {
            get
            {
                QUAREVIAUtils.Verify(_hasValue, "NullableInt32 has no value.");
                return _value;
            }
        }

        /// <summary>Converts a database value: null and <see cref="DBNull"/> give <see cref="Null"/>.</summary>
        public static NullableInt32 FromSqlValue(object sqlValue)
        {
            return FromObjectReference(sqlValue);
        }

        /// <summary>
        /// Converts a boxed integer (or a <see cref="NullableInt32"/>); null and <see cref="DBNull"/>
        /// give <see cref="Null"/>.
        /// </summary>
        public static NullableInt32 FromObjectReference(object value)
        {
            if (value == null || value is DBNull)
            {
                return Null;
            }

            if (value is NullableInt32 nullable)
            {
                return nullable;
            }
            return new NullableInt32(Convert.ToInt32(value, CultureInfo.InvariantCulture));
        }

        /// <summary>The value for a database parameter: the boxed integer, or <see cref="DBNull.Value"/>.</summary>
        public object ToSqlValue()
        {
            return _hasValue ? _value : DBNull.Value;
        }

        /// <summary>A present value.</summary>
        public static implicit operator NullableInt32(int value)
        {
            return new NullableInt32(value);
        }

        /// <inheritdoc />
        public bool Equals(NullableInt32 other)
        {
            return _hasValue == other._hasValue && (!_hasValue || _value == other._value);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return obj is NullableInt32 other && Equals(other);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return _hasValue ? _value.GetHashCode() : 0;
        }

        /// <summary>The value as text, or "Null".</summary>
        public override string ToString()
        {
            return _hasValue ? _value.ToString(CultureInfo.InvariantCulture) : "Null";
        }
    }
}
