using System;
using System.Collections.Generic;
using System.Globalization;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Comparison and formatting of doubles (prices, ratios) that tolerates rounding noise:
    /// two values closer than an epsilon compare as equal.
    /// </summary>
    public static class DoubleUtility
    {
        /// <summary>The tolerance of <see cref="Compare(double, double)"/>.</summary>
        public const double DEFAULT_EPSILON = 1e-9;

        /// <summary>Marks a double that has no value yet (NaN).</summary>
        public const double NullValue = double.NaN;

        private static readonly IComparer<double> _comparer = new EpsilonComparer();

        /// <summary>A comparer that uses <see cref="Compare(double, double)"/>, for sorting and binary search.</summary>
        public static IComparer<double> Comparer
        {
            get { return _comparer; }
        }

        /// <summary>
        /// Returns 0 when <paramref name="first"/> and <paramref name="second"/> differ by at most
        /// <see cref="DEFAULT_EPSILON"/>, otherwise -1 or 1 as the first is smaller or greater.
        /// </summary>
        public static int Compare(this double first, double second)
        {
            return Compare(first, second, DEFAULT_EPSILON);
        }

        /// <summary>
        /// Returns 0 when <paramref name="first"/> and <paramref name="second"/> differ by at most
        /// <paramref name="epsilon"/>, otherwise -1 or 1 as the first is smaller or greater.
        /// Two NaNs are equal, and NaN is smaller than any number.
        /// </summary>
        public static int Compare(this double first, double second, double epsilon)
        {
            if (double.IsNaN(first) || double.IsNaN(second))
            {
                return double.IsNaN(first).CompareTo(double.IsNaN(second)) * -1;
            }

            if (first == second || Math.Abs(first - second) <= epsilon)
            {
                return 0;
            }
            return first < second ? -1 : 1;
        }

        /// <summary>
        /// Compares like <see cref="Compare(double, double)"/>; two missing values are equal and a
        /// missing value is smaller than any number.
        /// </summary>
        public static int Compare(this double? first, double? second)
        {
            if (!first.HasValue || !second.HasValue)
            {
                return first.HasValue.CompareTo(second.HasValue);
            }
            return Compare(first.Value, second.Value);
        }

        /// <summary>
        /// Compares a price with a value that may be missing, like
        /// <see cref="Compare(double?, double?)"/> (PriceOutput of the trading supervisor).
        /// </summary>
        public static int Compare(this double first, double? second)
        {
            return Compare((double?)first, second);
        }

        /// <summary>
        /// Formats <paramref name="value"/> in the invariant culture without exponent notation
        /// (0.5 gives "0.5", never "5E-01").
        /// </summary>
        public static string FormatNonScientificInvariantCulture(double value)
        {
            return value.ToString("0.###############", CultureInfo.InvariantCulture);
        }

        private sealed class EpsilonComparer : IComparer<double>
        {
            public int Compare(double x, double y)
            {
                return DoubleUtility.Compare(x, y);
            }
        }
    }
}
