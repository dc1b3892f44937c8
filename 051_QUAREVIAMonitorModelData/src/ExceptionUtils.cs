/*
 * Builds MonitorModelException instances with messages formatted by SafeFormatter.SafeFormat,
 * either after logging an error or by throwing when a check fails. Both CreateAndLog overloads
 * return the exception rather than throwing it, so the caller must throw it. The Verify methods
 * throw when their check fails. The Ensure methods run the matching Verify and then return the
 * argument, so a check can sit inside an expression or assignment.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.Model.Data
{
    public static class ExceptionUtils
    {
        /// <summary>
        /// Extension on the caught exception: it logs that exception with the error and keeps it as
        /// the new exception's inner exception.
        /// </summary>
        public static MonitorModelException CreateAndLog(this System.Exception innerException, string className,
            string methodName, string messageWithInsertables, params object[] args)

        {
            var message = SafeFormatter.SafeFormat(messageWithInsertables, args);
            // The "[Class.Method]" prefix goes only into the log entry; the returned exception's
            // message is just the formatted text.
            Log.Error(innerException, "[{0}.{1}] {2}", className, methodName, message); 
            return new MonitorModelException(message, innerException);
        }

        public static MonitorModelException CreateAndLog(string className, string methodName, string messageWithInsertables,
            params object[] args)
        {
            var message = SafeFormatter.SafeFormat(messageWithInsertables, args);
            Log.Error("[{0}.{1}] {2}", className, methodName, message); 
            return new MonitorModelException(message);
        }

        /// <summary>
        /// DebuggerStepThrough makes the debugger step over these helpers, so a break lands at the
        /// caller.
        /// </summary>
        [DebuggerStepThrough]
        public static void Verify(bool condition, string messageWithInsertables, params object[] args)
        {
            if (!condition)
                throw new MonitorModelException(SafeFormatter.SafeFormat(messageWithInsertables, args));
        }

        [DebuggerStepThrough]
        public static void VerifyArgumentNotNull(object obj, string argumentName)
        {
            if (obj == null)
                throw new MonitorModelException(SafeFormatter.SafeFormat("Argument \"{0}\" is null.", argumentName));
        }

        [DebuggerStepThrough]
        public static void VerifyNotNull(object obj, string message, params object[] args)
        {
            if (obj == null)
                throw new MonitorModelException(SafeFormatter.SafeFormat(message, args));
        }
        
        /// <summary>
        /// If T is a non-nullable value type, the boxed argument is never null, so the check always
        /// passes and the value is returned unchanged.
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
            // Only null and "" fail; a whitespace-only string such as " " passes.
            if (string.IsNullOrEmpty(argument))
                throw new MonitorModelException(SafeFormatter.SafeFormat("Argument \"{0}\" is null or empty.", argumentName));
        }
        
        [DebuggerStepThrough]
        public static string EnsureArgumentNotNullOrEmpty(string argument, string argumentName)
        {
            VerifyArgumentNotNullOrEmpty(argument, argumentName);
            return argument;
        }
    }
}
