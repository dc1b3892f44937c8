using System;
using System.Collections;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Equality and combination of arrays and lists by their elements. Two nulls are equal; a null
    /// and a collection are not.
    /// </summary>
    public static class ArrayUtil
    {
        /// <summary>Whether both lists hold equal elements in the same order.</summary>
        public static bool ListEquals<T>(this IList<T> first, IList<T> second)
        {
            return CollectionsUtil.Equals(first, second);
        }

        /// <summary>Whether both lists hold equal elements in the same order.</summary>
        public static bool ArrayListEquals<T>(List<T> first, List<T> second)
        {
            return CollectionsUtil.Equals(first, second);
        }

        /// <summary>Whether both arrays hold equal elements in the same order.</summary>
        public static bool ArrayEquals(Array first, Array second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first == null || second == null || first.Length != second.Length)
            {
                return false;
            }

            IEnumerator firstEnumerator = first.GetEnumerator();
            IEnumerator secondEnumerator = second.GetEnumerator();
            while (firstEnumerator.MoveNext() && secondEnumerator.MoveNext())
            {
                if (!Equals(firstEnumerator.Current, secondEnumerator.Current))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Whether both sequences hold equal elements in the same order.</summary>
        public static bool EnumerableEquals<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first == null || second == null)
            {
                return false;
            }

            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            using (IEnumerator<T> firstEnumerator = first.GetEnumerator())
            using (IEnumerator<T> secondEnumerator = second.GetEnumerator())
            {
                while (true)
                {
                    bool firstHasMore = firstEnumerator.MoveNext();
                    if (firstHasMore != secondEnumerator.MoveNext())
                    {
                        return false;
                    }
                    if (!firstHasMore)
                    {
                        return true;
                    }
                    if (!comparer.Equals(firstEnumerator.Current, secondEnumerator.Current))
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>Whether both sequences hold the same distinct elements, in any order and number.</summary>
        public static bool SetEquals<T>(IEnumerable<T> first, IEnumerable<T> second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first == null || second == null)
            {
                return false;
            }
            return new HashSet<T>(first).SetEquals(second);
        }

        /// <summary>The elements of <paramref name="first"/> followed by those of <paramref name="second"/>; a null counts as empty.</summary>
        public static T[] CombineArrays<T>(T[] first, T[] second)
        {
            first = first ?? new T[0];
            second = second ?? new T[0];
            var result = new T[first.Length + second.Length];
            Array.Copy(first, result, first.Length);
            Array.Copy(second, 0, result, first.Length, second.Length);
            return result;
        }

        /// <summary>The elements separated by commas, for log messages.</summary>
        public static string ArrayToString<T>(this T[] array)
        {
            return CollectionsUtil.EnumerableToString(array);
        }
    }
}
