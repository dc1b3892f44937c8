using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Immutable range of values from <see cref="Start"/> to <see cref="End"/>, with value
    /// equality; ranges sort by start, then by end.
    /// </summary>
    /// <typeparam name="T">Type of the values.</typeparam>
    public sealed class Range<T> : IComparable<Range<T>>
        where T : IComparable<T>
    {
        private readonly T _start;
        private readonly T _end;

        /// <summary>
        /// Creates a range.
        /// </summary>
        /// <param name="start">First value.</param>
        /// <param name="end">Last value, or the value after the last one, as the user of the range defines.</param>
        public Range(T start, T end)
        {
            _start = start;
            _end = end;
        }

        /// <summary>
        /// Gets the start.
        /// </summary>
        public T Start
        {
            get { return _start; }
        }

        /// <summary>
        /// Gets the end.
        /// </summary>
        public T End
        {
            get { return _end; }
        }

        /// <summary>
        /// Gets whether the two ranges, taken as half-open (end excluded), overlap.
        /// </summary>
        public bool Intersects(Range<T> other)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(other, "other");
            return _start.CompareTo(other._end) < 0 && other._start.CompareTo(_end) < 0;
        }

        /// <summary>
        /// Compares by start, then by end.
        /// </summary>
        public int CompareTo(Range<T> other)
        {
            if (ReferenceEquals(other, null))
                return 1;
            int result = _start.CompareTo(other._start);
            return result != 0 ? result : _end.CompareTo(other._end);
        }

        /// <summary>
        /// Ranges are equal when their starts and ends are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Range<T>;
            return other != null && EqualityComparer<T>.Default.Equals(_start, other._start)
                   && EqualityComparer<T>.Default.Equals(_end, other._end);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _start), _end);
        }

        /// <summary>
        /// Returns the range as [start, end], for logs.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0}, {1}]", _start, _end);
        }
    }
}
