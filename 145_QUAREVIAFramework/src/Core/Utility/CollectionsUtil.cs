using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Helpers over collections and sequences, written before LINQ was available to the code.
    /// A null sequence counts as empty wherever that makes sense.
    /// </summary>
    public static class CollectionsUtil
    {
        /// <summary>Whether <paramref name="collection"/> is null or has no elements.</summary>
        public static bool IsEmpty(this IEnumerable collection)
        {
            if (collection == null)
            {
                return true;
            }

            if (collection is ICollection sized)
            {
                return sized.Count == 0;
            }

            IEnumerator enumerator = collection.GetEnumerator();
            try
            {
                return !enumerator.MoveNext();
            }
            finally
            {
                (enumerator as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Whether both lists hold equal elements in the same order. Two nulls are equal; a null
        /// and a list are not.
        /// </summary>
        public static bool Equals<T>(IList<T> first, IList<T> second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first == null || second == null || first.Count != second.Count)
            {
                return false;
            }

            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < first.Count; i++)
            {
                if (!comparer.Equals(first[i], second[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Calls <paramref name="action"/> for each element.</summary>
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(action, "action");
            if (collection == null)
            {
                return;
            }

            foreach (T item in collection)
            {
                action(item);
            }
        }

        /// <summary>Returns the first element that matches <paramref name="match"/>, or the default value.</summary>
        public static T Find<T>(this IEnumerable<T> collection, Predicate<T> match)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(match, "match");
            if (collection != null)
            {
                foreach (T item in collection)
                {
                    if (match(item))
                    {
                        return item;
                    }
                }
            }
            return default(T);
        }

        /// <summary>Whether any element matches <paramref name="match"/>.</summary>
        public static bool Exists<T>(this IEnumerable<T> collection, Predicate<T> match)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(match, "match");
            if (collection != null)
            {
                foreach (T item in collection)
                {
                    if (match(item))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Returns a sequence holding only <paramref name="item"/>.</summary>
        public static IEnumerable<T> AsEnumerable<T>(T item)
        {
            return new T[] { item };
        }

        /// <summary>Casts each element of <paramref name="collection"/> to <typeparamref name="TTo"/>.</summary>
        public static List<TTo> ListDynamicCast<TTo>(IEnumerable collection)
        {
            var result = new List<TTo>();
            if (collection != null)
            {
                foreach (object item in collection)
                {
                    result.Add((TTo)item);
                }
            }
            return result;
        }

        /// <summary>Casts each element of <paramref name="collection"/> to <typeparamref name="TTo"/>.</summary>
        public static List<TTo> ListDynamicCast<TFrom, TTo>(IEnumerable<TFrom> collection)
        {
            var result = new List<TTo>();
            if (collection != null)
            {
                foreach (TFrom item in collection)
                {
                    result.Add((TTo)(object)item);
                }
            }
            return result;
        }

        /// <summary>Returns the first element met by enumeration, or the default value of an empty sequence.</summary>
        public static T GetTheFirstComeAcrossElement<T>(this IEnumerable<T> collection)
        {
            if (collection != null)
            {
                foreach (T item in collection)
                {
                    return item;
                }
            }
            return default(T);
        }

        /// <summary>Returns the element at <paramref name="index"/> in enumeration order.</summary>
        public static T GetElement<T>(this IEnumerable<T> collection, int index)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(collection, "collection");
            QUAREVIAUtils.VerifyArgument(index >= 0, "Index {0} is negative.", index);

            if (collection is IList<T> list)
            {
                return list[index];
            }

            int current = 0;
            foreach (T item in collection)
            {
                if (current++ == index)
                {
                    return item;
                }
            }
            throw new ArgumentOutOfRangeException("index", index, "The collection has fewer elements.");
        }

        /// <summary>Returns the elements of <paramref name="collection"/> without repeats, in their first order.</summary>
        public static List<T> Distinct<T>(IEnumerable<T> collection)
        {
            var result = new List<T>();
            var seen = new HashSet<T>();
            if (collection != null)
            {
                foreach (T item in collection)
                {
                    if (seen.Add(item))
                    {
                        result.Add(item);
                    }
                }
            }
            return result;
        }

        /// <summary>The number of elements; 0 for null.</summary>
        public static int GetCount<T>(this IEnumerable<T> collection)
        {
            if (collection == null)
            {
                return 0;
            }

            if (collection is ICollection<T> sized)
            {
                return sized.Count;
            }

            int count = 0;
            using (IEnumerator<T> enumerator = collection.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The elements of <paramref name="collection"/> that are not in <paramref name="toRemove"/>,
        /// in their order.
        /// </summary>
        public static List<T> Minus<T>(this IEnumerable<T> collection, IEnumerable<T> toRemove)
        {
            var removed = toRemove == null ? new HashSet<T>() : new HashSet<T>(toRemove);
            var result = new List<T>();
            if (collection != null)
            {
                foreach (T item in collection)
                {
                    if (!removed.Contains(item))
                    {
                        result.Add(item);
                    }
                }
            }
            return result;
        }

        /// <summary>Converts each element with <paramref name="converter"/>.</summary>
        public static List<TOutput> ConvertTo<TInput, TOutput>(this IEnumerable<TInput> collection, Converter<TInput, TOutput> converter)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(converter, "converter");
            var result = new List<TOutput>();
            if (collection != null)
            {
                foreach (TInput item in collection)
                {
                    result.Add(converter(item));
                }
            }
            return result;
        }

        /// <summary>The index of <paramref name="item"/> itself (not of an equal element) in the list, or -1.</summary>
        public static int IndexOfReference<T>(this IList<T> list, T item) where T : class
        {
            QUAREVIAUtils.VerifyArgumentNotNull(list, "list");
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Returns <paramref name="collection"/>, or a new empty one when it is null.</summary>
        public static T EnsureNotNull<T>(this T collection) where T : class, IEnumerable, new()
        {
            return collection ?? new T();
        }

        /// <summary>Lists the elements separated by commas, for log messages.</summary>
        public static string EnumerableToString(this IEnumerable collection)
        {
            if (collection == null)
            {
                return "null";
            }

            var builder = new StringBuilder();
            foreach (object item in collection)
            {
                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(item ?? "null");
            }
            return builder.ToString();
        }
    }
}
