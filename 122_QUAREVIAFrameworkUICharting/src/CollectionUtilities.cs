#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core;

#endregion

namespace QUAREVIA.Framework.UI.Charting
{
    /// <summary>
    /// Utility class that provides convenient static helper methods to work with Enumerables.
    /// </summary>
    public static class CollectionUtilities
    {
        /// <summary>
        /// Represents delegate that converts TSource to TResult.
        /// </summary>
        /// <typeparam name="TResult">Type to which a source type is converted.</typeparam>
        /// <typeparam name="TSource">Type that should be converted.</typeparam>
        /// <param name="arg">Object to convert.</param>
        /// <returns>The result of the type convertion.</returns>
        public delegate TResult Func<TResult, TSource>(TSource arg);

        /// <summary>
        /// Performs converting from source type to a result type.
        /// </summary>
        /// <typeparam name="TResult">Type to convert to.</typeparam>
        /// <typeparam name="TSource">Type to convert from.</typeparam>
        /// <param name="sourceEnum">List of elements that we need to convert.</param>
        /// <param name="func">Delegate used to convert.</param>
        /// <returns>TResult enumarable of converted objects.</returns>
        public static IEnumerable<TResult> ConvertTo<TResult, TSource>(IEnumerable<TSource> sourceEnum,
            Func<TResult, TSource> func)
        {
            // Deferred: func runs only as the result is enumerated, once per item, and again on
            // each new enumeration. A null sourceEnum throws only when enumeration starts. This
            // Func takes the result type first.
            foreach (TSource source in sourceEnum)
            {
                yield return func(source);
            }
        }

        /// <summary>
        /// Selects only elements that meet the specified conditions.
        /// </summary>
        /// <typeparam name="TType">Type of objects to be filtered.</typeparam>
        /// <param name="sourceEnum">Array that need to be filtered.</param>
        /// <param name="func">Delegate that performs the filtering.</param>
        /// <returns>IEnumarable of filtered objects.</returns>
        public static IEnumerable<TType> Filter<TType>(IEnumerable<TType> sourceEnum, Predicate<TType> func)
        {
            // Also deferred. The predicate is re-run on each enumeration, and source order is
            // kept.
            foreach (TType source in sourceEnum)
            {
                if (func(source))
                {
                    yield return source;
                }
            }
        }
    }
}
