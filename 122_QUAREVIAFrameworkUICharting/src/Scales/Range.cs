using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    /// <summary>
    /// Immutable range
    /// </summary>
    /// <typeparam name="T">Range type</typeparam>
    public struct Range<T> where T : IComparable<T>
    {
        /// <summary>Range left value</summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
        public readonly T Left;

        /// <summary>Range right value</summary>
        public readonly T Right;

        /// <summary>Empty range instance</summary>
        public static readonly Range<T> Empty;

        /// <summary>
        /// Makes an intersection of two ranges
        /// </summary>
        /// <param name="first">First range</param>
        /// <param name="second">Second range</param>
        /// <returns>Intersection of two ranges or an empty range 
        /// if intersection is empty</returns>
        public static Range<T> Intersect(Range<T> first, Range<T> second)
        {
            return first.Intersect(second);
        }

        /// <summary>
        /// Makes a union of two ranges
        /// </summary>
        /// <param name="first">First range</param>
        /// <param name="second">Second range</param>
        /// <returns>Union of two ranges</returns>
        public static Range<T> Union(Range<T> first, Range<T> second)
        {
            return first.Union(second);
        }

        /// <summary>
        /// Compares two ranges
        /// </summary>
        /// <param name="first">First range</param>
        /// <param name="second">Second range</param>
        /// <returns>True if <paramref name="first"/> 
        /// equals to <paramref name="second"/> range</returns>
        public static bool operator ==(Range<T> first, Range<T> second)
        {
            // Equality uses CompareTo rather than Equals, so values that compare as 0 but are not
            // Equal still make the ranges equal.
            return first.Left.CompareTo(second.Left) == 0 && 
                   first.Right.CompareTo(second.Right) == 0;
        }

        /// <summary>
        /// Compares two ranges
        /// </summary>
        /// <param name="first">First range</param>
        /// <param name="second">Second range</param>
        /// <returns>True if <paramref name="first"/> is not 
        /// equal to <paramref name="second"/></returns>
        public static bool operator !=(Range<T> first, Range<T> second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Creates range
        /// </summary>
        /// <param name="left">Left value</param>
        /// <param name="right">Right value</param>
        /// <exception cref="System.ArgumentException"><paramref name="left"/> is greater than <paramref name="right"/></exception>
        public Range(T left, T right)
        {
            // Enforces Left <= Right for every constructed range; Intersect and Union rely on this
            // to only build ordered ranges.
            if ( left.CompareTo(right) > 0 )
            {
                throw new ArgumentException("left should be less or equal to right");
            }
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Determines if the range is empty
        /// </summary>
        public bool IsEmpty
        {
            // Empty is the default struct, so any range whose bounds compare equal to default(T)
            // on both ends counts as empty, including a real range from default(T) to default(T).
            get { return this == Empty; }
        }

        /// <summary>
        /// Determines whether the range contains the specified value
        /// </summary>
        /// <param name="obj">Value to check</param>
        /// <returns>true if value is contained in the range</returns>
        public bool Contains(T obj)
        {
            return Left.CompareTo(obj) <= 0 && Right.CompareTo(obj) >= 0;
        }

        /// <summary>
        /// Makes an intersection of two ranges
        /// </summary>
        /// <param name="range">Range</param>
        /// <returns>Intersection of two ranges or an empty range 
        /// if intersection is empty</returns>
        public Range<T> Intersect(Range<T> range)
        {
            // The intersection takes the larger left and the smaller right; e.g. [1,5] and [3,8]
            // give [3,5], while [1,2] and [3,4] give left 3 > right 2 and so return Empty.
            T left = Left.CompareTo(range.Left) < 0 ? range.Left : Left;
            T right = Right.CompareTo(range.Right) < 0 ? Right : range.Right;
            return left.CompareTo(right) <= 0 ? new Range<T>(left, right) : Empty;
        }

        /// <summary>
        /// Makes an union of two ranges
        /// </summary>
        /// <param name="range">Range</param>
        /// <returns>Union of two ranges</returns>
        public Range<T> Union(Range<T> range)
        {
            // The union spans both ranges even when they are disjoint; [1,2] and [5,6] give [1,6],
            // covering the gap between them.
            T left = Left.CompareTo(range.Left) < 0 ? Left : range.Left;
            T right = Right.CompareTo(range.Right) > 0 ? Right : range.Right;
            return new Range<T>(left, right);
        }

        /// <summary>
        /// Compares two ranges
        /// </summary>
        /// <param name="range">Range to compare the current range with</param>
        /// <returns>True if <paramref name="range"/> equals to current object </returns>
        public bool Equals(Range<T> range)
        {
            return this == range;
        }

        /// <summary>
        /// Compares two ranges
        /// </summary>
        /// <param name="obj">Range to compare the current range with</param>
        /// <returns>True if <paramref name="obj"/> equals to current object </returns>
        public override bool Equals(object obj)
        {
            return obj is Range<T> && this == (Range<T>) obj;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary> 
        /// <returns>A hash code for the current object</returns>
        public override int GetHashCode()
        {
            // Ranges that are equal by CompareTo share a hash only when T's GetHashCode agrees
            // with its CompareTo; with a zero bound the product is 0 whatever the other bound is.
            return Left.GetHashCode() * Right.GetHashCode();
        }

        /// <summary>
        /// Converts a value of this instance to its equivalent string representation
        /// </summary>
        /// <returns>A string that represents the current object</returns>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("Left={0};Right={1}", Left.ToString(), Right.ToString());
        }
    }
}
