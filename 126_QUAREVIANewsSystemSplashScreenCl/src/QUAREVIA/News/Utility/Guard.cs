using System;

namespace QUAREVIA.News.Utility
{
    /// <summary>
    /// Argument checks of the news parts; each returns the checked value so that it can be assigned in one line.
    /// </summary>
    public static class Guard
    {
        /// <summary>
        /// Returns <paramref name="value"/>, or throws when it is null.
        /// </summary>
        /// <param name="value">The argument to check.</param>
        /// <param name="argumentName">Name of the argument, for the exception.</param>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
        public static T ArgumentNotNull<T>(T value, string argumentName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(argumentName);
            }

            return value;
        }

        /// <summary>
        /// Returns <paramref name="value"/>, or throws when it is null or empty.
        /// </summary>
        /// <param name="value">The argument to check.</param>
        /// <param name="argumentName">Name of the argument, for the exception.</param>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="value"/> is empty.</exception>
        public static string ArgumentNotNullOrEmpty(string value, string argumentName)
        {
            ArgumentNotNull(value, argumentName);
            if (value.Length == 0)
            {
                throw new ArgumentException("The value cannot be empty.", argumentName);
            }

            return value;
        }
    }
}
