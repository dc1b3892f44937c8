/*
 * Defines the module's one exception type and the helpers that build and throw it. Every guard
 * formats its message through SafeFormatter and throws AlgoOrderMonitorException, so callers can
 * catch one type for argument, state and cast failures. The Create overloads only build the
 * exception, and the caller throws it.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception
{
    [Serializable]
    public sealed class AlgoOrderMonitorException : QUAREVIAException
    {
        public AlgoOrderMonitorException(string message)
                : base(message)
        {
        }

        public AlgoOrderMonitorException(string message, System.Exception innerException)
                : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, needed for the type to be rebuilt from SerializationInfo as
        /// any [Serializable] exception may be.
        /// </summary>
        public AlgoOrderMonitorException(SerializationInfo info, StreamingContext context)
                : base(info, context)
        {
        }
    }

    internal static class ExceptionUtility
    {

        /// <summary>
        /// Wraps any exception under a fixed generic message; the original stays reachable as
        /// InnerException.
        /// </summary>
        public static AlgoOrderMonitorException Create(System.Exception innerException)
        {
            return new AlgoOrderMonitorException("Error occurred.", innerException);
        }

        public static AlgoOrderMonitorException Create(string messageFormat, params object[] args)
        {
            return new AlgoOrderMonitorException(SafeFormatter.SafeFormat(messageFormat, args));
        }

        /// <summary>
        /// DebuggerStepThrough makes the debugger step over these guards, so stepping stays in the
        /// calling code.
        /// </summary>
        [DebuggerStepThrough]
        public static void Verify(bool condition, string messageformat, params object[] args)
        {
            if (!condition)
            {
                throw new AlgoOrderMonitorException(SafeFormatter.SafeFormat(messageformat, args));
            }
        }

        /// <summary>
        /// Unlike EnsureArgumentNotNull, this takes a caller-supplied message and accepts reference
        /// types only.
        /// </summary>
        [DebuggerStepThrough]
        public static T EnsureNotNull<T>(T obj, string message, params object[] args)
            where T : class
        {
            if (obj == null)
            {
                throw new AlgoOrderMonitorException(SafeFormatter.SafeFormat(message, args));
            }

            return obj;
        }

        /// <summary>
        /// T is unconstrained. For a value type the null check is always false and the argument is
        /// returned unchanged.
        /// </summary>
        [DebuggerStepThrough]
        public static T EnsureArgumentNotNull<T>(T obj, string argumentName)
        {
            if (obj == null)
            {
                throw new AlgoOrderMonitorException(SafeFormatter.SafeFormat("Argument \"{0}\" is null.", argumentName));
            }

            return obj;
        }

        /// <summary>
        /// Null and "" both fail with the same message.
        /// </summary>
        [DebuggerStepThrough]
        public static string EnsureArgumentNotNullOrEmpty(string argument, string argumentName)
        {
            if (string.IsNullOrEmpty(argument))
            {
                throw new AlgoOrderMonitorException(SafeFormatter.SafeFormat("Argument \"{0}\" is null or empty.", argumentName));
            }

            return argument;
        }

        /// <summary>
        /// T must derive from I. Null fails with the argument message and a wrong runtime type
        /// fails with the type-name message, so the final cast cannot throw InvalidCastException.
        /// </summary>
        [DebuggerStepThrough]
        public static T Cast<I, T>(I instance)
            where T : I
        {
            EnsureArgumentNotNull(instance, "instance");

            Verify(instance is T, "The instance is not compatible with given type {0}.", typeof(T).ToString());

            return (T)instance;
        }

    }
}
