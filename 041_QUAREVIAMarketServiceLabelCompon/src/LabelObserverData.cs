/*
 * Immutable item published by a label observer. It is either a value with its display text, always
 * marked completed, or a valueless marker with empty text and a completion flag set by the caller.
 * LabelOutput treats an item as ready when it has a value or is completed.
 */
using System;

namespace QUAREVIA.Market.Service.LabelComponents
{
    public sealed class LabelObserverData<T> where T : IComparable<T>, IEquatable<T>
    {
        private readonly bool _isCompleted;

        private LabelObserverData(T value, string formattedValue, bool hasValue, bool isCompleted)
        {
            this.Value = value;
            this.FormattedValue = formattedValue;
            this.HasValue = hasValue;
            _isCompleted = isCompleted;
        }

        public LabelObserverData(T value, string formattedValue)
            : this(value, formattedValue, true, true)
        { }

        public LabelObserverData(bool isCompleted)
            : this(default(T), string.Empty, false, isCompleted)
        { }

        public T Value { get; private set; }

        public string FormattedValue { get; private set; }

        public bool IsCompleted
        {
            get { return _isCompleted; }
        }

        public bool HasValue { get; private set; }
    }
}
