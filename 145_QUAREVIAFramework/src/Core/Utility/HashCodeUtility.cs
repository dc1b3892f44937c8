namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Builds hash codes of composite values: start from <see cref="SEED"/> and fold in each
    /// field with <see cref="hash{T}"/>, e.g. <c>hash(hash(SEED, First), Second)</c>.
    /// </summary>
    public static class HashCodeUtility
    {
        /// <summary>Starting value of a composite hash code.</summary>
        public const int SEED = 17;

        private const int MULTIPLIER = 31;

        /// <summary>
        /// Folds the hash code of <paramref name="value"/> (0 for null) into <paramref name="seed"/>.
        /// </summary>
        public static int hash(int seed, object value)
        {
            unchecked
            {
                return seed * MULTIPLIER + (value == null ? 0 : value.GetHashCode());
            }
        }

        /// <summary>
        /// Folds the hash code of <paramref name="value"/> (0 for null) into <paramref name="seed"/>;
        /// the same result as <see cref="hash(int, object)"/>, without boxing.
        /// </summary>
        public static int hash<T>(this int seed, T value)
        {
            unchecked
            {
                return seed * MULTIPLIER + (value == null ? 0 : value.GetHashCode());
            }
        }
    }
}
