using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Argument and state guards shared by the whole client. The <c>Verify*</c> methods throw when
    /// a check fails; the <c>Ensure*</c> methods do the same and hand the checked value back, so
    /// they can be used inside expressions. Most are also available as extension methods.
    /// </summary>
    public static class QUAREVIAUtils
    {
        /// <summary>
        /// Throws <see cref="InvalidOperationException"/> with the formatted message when
        /// <paramref name="condition"/> is false.
        /// </summary>
        [DebuggerStepThrough]
        public static void Verify(bool condition, string messageFormat, params object[] args)
        {
            if (!condition)
            {
                throw new InvalidOperationException(SafeFormatter.SafeFormat(messageFormat, args));
            }
        }

        /// <summary>
        /// Throws <see cref="InvalidOperationException"/> with the formatted message when
        /// <paramref name="value"/> is null.
        /// </summary>
        [DebuggerStepThrough]
        public static void VerifyNotNull(this object value, string messageFormat, params object[] args)
        {
            if (value == null)
            {
                throw new InvalidOperationException(SafeFormatter.SafeFormat(messageFormat, args));
            }
        }

        /// <summary>
        /// Returns <paramref name="value"/>; throws <see cref="InvalidOperationException"/> with the
        /// formatted message when it is null.
        /// </summary>
        [DebuggerStepThrough]
        public static T EnsureValueNotNull<T>(this T value, string messageFormat, params object[] args)
        {
            if (value == null)
            {
                throw new InvalidOperationException(SafeFormatter.SafeFormat(messageFormat, args));
            }
            return value;
        }

        /// <summary>
        /// Throws <see cref="ArgumentException"/> with the formatted message when
        /// <paramref name="condition"/> is false.
        /// </summary>
        [DebuggerStepThrough]
        public static void VerifyArgument(bool condition, string messageFormat, params object[] args)
        {
            if (!condition)
            {
                throw new ArgumentException(SafeFormatter.SafeFormat(messageFormat, args));
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentException"/> with the formatted message when
        /// <paramref name="condition"/> (a check of <paramref name="argument"/>) is false.
        /// </summary>
        [DebuggerStepThrough]
        public static void VerifyArgument<T>(this T argument, bool condition, string messageFormat, params object[] args)
        {
            VerifyArgument(condition, messageFormat, args);
        }

        /// <summary>Throws <see cref="ArgumentNullException"/> when <paramref name="argument"/> is null.</summary>
        [DebuggerStepThrough]
        public static void VerifyArgumentNotNull(object argument, string argumentName)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(argumentName, SafeFormatter.SafeFormat("Argument \"{0}\" is null.", argumentName));
            }
        }

        /// <summary>Throws <see cref="ArgumentNullException"/> when <paramref name="argument"/> is null.</summary>
        [DebuggerStepThrough]
        public static void VerifyArgumentNotNull<T>(this T argument, string argumentName)
        {
            VerifyArgumentNotNull((object)argument, argumentName);
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="argument"/> is null and
        /// <see cref="ArgumentException"/> when it is empty.
        /// </summary>
        [DebuggerStepThrough]
        public static void VerifyArgumentNotNullOrEmpty(string argument, string argumentName)
        {
            VerifyArgumentNotNullOrEmpty<string>(argument, argumentName);
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="argument"/> (a string or a
        /// collection) is null and <see cref="ArgumentException"/> when it is empty.
        /// </summary>
        [DebuggerStepThrough]
        public static void VerifyArgumentNotNullOrEmpty<T>(this T argument, string argumentName) where T : class, IEnumerable
        {
            VerifyArgumentNotNull(argument, argumentName);
            if (argument.IsEmpty())
            {
                throw new ArgumentException(SafeFormatter.SafeFormat("Argument \"{0}\" is empty.", argumentName), argumentName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentOutOfRangeException"/> when <paramref name="argument"/> lies
        /// outside [<paramref name="minValue"/>, <paramref name="maxValue"/>] (both bounds included).
        /// </summary>
        [DebuggerStepThrough]
        public static void VerifyArgumentInRange<T>(this T argument, T minValue, T maxValue, string argumentName)
            where T : IComparable<T>
        {
            if (argument.CompareTo(minValue) < 0 || argument.CompareTo(maxValue) > 0)
            {
                throw new ArgumentOutOfRangeException(argumentName, argument,
                    SafeFormatter.SafeFormat("Argument \"{0}\" must lie within [{1}, {2}].", argumentName, minValue, maxValue));
            }
        }

        /// <summary>
        /// Returns <paramref name="argument"/>; throws <see cref="ArgumentNullException"/> when it is null.
        /// </summary>
        [DebuggerStepThrough]
        public static T EnsureArgumentNotNull<T>(this T argument, string argumentName = null)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(argumentName, SafeFormatter.SafeFormat("Argument \"{0}\" is null.", argumentName));
            }
            return argument;
        }

        /// <summary>
        /// Returns <paramref name="argument"/>; throws when it is null or empty (see
        /// <see cref="VerifyArgumentNotNullOrEmpty"/>).
        /// </summary>
        [DebuggerStepThrough]
        public static string EnsureArgumentNotNullOrEmpty(this string argument, string argumentName)
        {
            VerifyArgumentNotNullOrEmpty(argument, argumentName);
            return argument;
        }

        /// <summary>
        /// Casts <paramref name="value"/> to <typeparamref name="TTo"/>. A null stays null; an
        /// object of another type throws <see cref="InvalidCastException"/> naming both types.
        /// </summary>
        [DebuggerStepThrough]
        public static TTo Cast<TFrom, TTo>(this TFrom value)
        {
            if (value == null)
            {
                return default(TTo);
            }

            if (value is TTo result)
            {
                return result;
            }

            throw new InvalidCastException(SafeFormatter.SafeFormat(
                "Object of type {0} is not {1}.", value.GetType().FullName, typeof(TTo).FullName));
        }

        /// <summary>
        /// Throws <paramref name="exception"/> again, with its original stack trace, when it is one
        /// the process cannot recover from; any other exception is left to the caller.
        /// </summary>
        public static void RethrowIfFatal(this Exception exception)
        {
            if (IsFatal(exception))
            {
                ExceptionDispatchInfo.Capture(exception).Throw();
            }
        }

        /// <summary>Checks <paramref name="condition"/> in debug builds only.</summary>
        [Conditional("DEBUG")]
        public static void DebugAssert(bool condition)
        {
            Debug.Assert(condition);
        }

        private static bool IsFatal(Exception exception)
        {
            return exception is OutOfMemoryException
                || exception is StackOverflowException
                || exception is AccessViolationException
                || exception is ThreadAbortException;
        }
    }
}
