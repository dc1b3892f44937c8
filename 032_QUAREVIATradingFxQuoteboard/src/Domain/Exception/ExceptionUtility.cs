/*
 * Builds FxQuoteboardException instances. CreateAndLog formats the message once, logs it as an
 * error and returns the exception for the caller to throw. The Verify methods throw at once
 * without logging. The Ensure methods run the matching check and return their argument, so they
 * can be used inline in assignments.
 */
using QUAREVIA.Framework.Core.Utility;
using System;
using System.Diagnostics;

namespace QUAREVIA.Trading.FxQuoteboard.Domain.Exception
{
    internal static class ExceptionUtility
    {
        /// <summary>
        /// The inner exception goes both into the log entry and into the returned exception.
        /// </summary>
        public static FxQuoteboardException CreateAndLog(System.Exception inner, string componentType, string methodName, string message, params object[] args)
        {
            // Formatting once keeps the logged text and the exception message identical.
            string text = SafeFormatter.SafeFormat(message, args);
            Log.Error(inner, "[{0}.{1}] {2}", componentType, methodName, text);
            return new FxQuoteboardException(text, inner);
        }

        public static FxQuoteboardException CreateAndLog(string componentType, string methodName, string message, params object[] args)
        {
            string text = SafeFormatter.SafeFormat(message, args);
            Log.Error("[{0}.{1}] {2}", componentType, methodName, text);
            return new FxQuoteboardException(text);
        }

        /// <summary>
        /// Step-through keeps the debugger from stopping inside these checks.
        /// </summary>
        [DebuggerStepThrough]
        public static void Verify(bool condition, string messageformat, params object[] args)
        {
            if (!condition)
                throw new FxQuoteboardException(SafeFormatter.SafeFormat(messageformat, args));
        }

        [DebuggerStepThrough]
        public static void VerifyNotNull<T>(T obj, string message, params object[] args) where T : class
        {
            // The message here is a format string filled from args, unlike VerifyArgumentNotNull,
            // which builds its own text.
            if (obj == null)
                throw new FxQuoteboardException(SafeFormatter.SafeFormat(message, args));
        }

        [DebuggerStepThrough]
        public static T EnsureNotNull<T>(T obj, string message, params object[] args) where T : class
        {
            VerifyNotNull(obj, message, args);
            return obj;
        }

        [DebuggerStepThrough]
        public static void VerifyArgumentNotNull(object obj, string argumentName)
        {
            if (obj == null)
                throw new FxQuoteboardException(SafeFormatter.SafeFormat("Argument \"{0}\" is null.", argumentName));
        }

        /// <summary>
        /// T is unconstrained: a value type boxes to a non-null object, so it always passes.
        /// </summary>
        [DebuggerStepThrough]
        public static T EnsureArgumentNotNull<T>(T obj, string argumentName)
        {
            VerifyArgumentNotNull(obj, argumentName);
            return obj;
        }

        [DebuggerStepThrough]
        public static void VerifyArgumentNotNullOrEmpty(string argument, string argumentName)
        {
            // An empty string fails as well as null, so "" throws.
            if(string.IsNullOrEmpty(argument))
                throw new FxQuoteboardException(SafeFormatter.SafeFormat("Argument \"{0}\" is null or empty.", argumentName));
        }

        [DebuggerStepThrough]
        public static string EnsureArgumentNotNullOrEmpty(string argument, string argumentName)
        {
            VerifyArgumentNotNullOrEmpty(argument, argumentName);
            return argument;
        }
    }
}
