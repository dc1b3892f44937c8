using System.Collections.Generic;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// A mutable pair of values. It is a reference type, so a pair taken from a list can be changed
    /// in place; two pairs with equal values are equal (usable as a dictionary key while unchanged).
    /// </summary>
    public class Pair<TFirst, TSecond>
    {
        /// <summary>Creates the pair.</summary>
        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        /// <summary>The first value.</summary>
        public TFirst First { get; set; }

        /// <summary>The second value.</summary>
        public TSecond Second { get; set; }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            var other = obj as Pair<TFirst, TSecond>;
            return other != null
                && EqualityComparer<TFirst>.Default.Equals(First, other.First)
                && EqualityComparer<TSecond>.Default.Equals(Second, other.Second);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, First), Second);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "(" + First + ", " + Second + ")";
        }
    }
}
