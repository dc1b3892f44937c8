/*
 * Compares arrays of (key, value) label pairs element by element, in order, so that label arrays
 * can serve as dictionary or set keys. One shared instance is handed out through Comparer. Equals
 * and GetHashCode walk the same elements in the same order, so equal arrays always hash alike.
 */
namespace QUAREVIA.Framework.Core.MetricsContract
{
    using System.Collections.Generic;

    /// <summary>
    /// Comparers of metric labels.
    /// </summary>
    public static class LabelsComparer
    {
        /// <summary>
        /// Compares label collections ((key, value) arrays) by their elements in order.
        /// </summary>
        public sealed class LabelCollectionEqualityComparer : IEqualityComparer<(string, string)[]>
        {
            /// <summary>
            /// The private constructor means this is the only instance.
            /// </summary>
            private static readonly LabelCollectionEqualityComparer _comparer = new LabelCollectionEqualityComparer();

            private LabelCollectionEqualityComparer()
            {
            }

            /// <summary>
            /// The comparer.
            /// </summary>
            public static LabelCollectionEqualityComparer Comparer
            {
                get { return _comparer; }
            }

            /// <inheritdoc />
            public bool Equals((string, string)[] x, (string, string)[] y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                // Both null is already caught above; one null, or different lengths, is unequal.
                if (x == null || y == null || x.Length != y.Length)
                {
                    return false;
                }

                for (int i = 0; i < x.Length; i++)
                {
                    // The order of the pairs matters: [(a,1),(b,2)] and [(b,2),(a,1)] are unequal.
                    if (!x[i].Equals(y[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <inheritdoc />
            public int GetHashCode((string, string)[] labels)
            {
                // A null array and an empty array both hash to 17.
                int hash = 17;
                if (labels != null)
                {
                    foreach ((string, string) label in labels)
                    {
                        // Multiplying by 31 before each add makes the hash depend on order as well
                        // as content.
                        hash = hash * 31 + label.GetHashCode();
                    }
                }

                return hash;
            }
        }
    }
}
