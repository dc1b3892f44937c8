/*
 * Routes failed assertions and reported errors to the log rather than throwing. Every overload
 * ends in handleError, which formats the message and prefixes it with the reporter's type name in
 * brackets when a reporter is given. It then writes one Error entry, or two Fatal entries when an
 * exception is supplied.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility
{
    public static class ErrorHandlingUtils
    {
        public static void Assert(bool condition, string messageFormat, params object[] args)
        {
            if (!condition)
                handleError(null, null, messageFormat, args);
        }

        public static void Assert(bool condition, object errorReporter, string messageFormat, params object[] args)
        {
            if (!condition)
                handleError(null, errorReporter, messageFormat, args);
        }

        public static void HandleError(string messageFormat, params object[] messageFormatArgs)
        {
            handleError(null, null, messageFormat, messageFormatArgs);
        }

        public static void HandleError(object errorReporter, string messageFormat, params object[] messageFormatArgs)
        {
            handleError(null, errorReporter, messageFormat, messageFormatArgs);
        }

        public static void HandleError(Exception e, string messageFormat, params object[] messageFormatArgs)
        {
            handleError(e, null, messageFormat, messageFormatArgs);
        }

        private static void handleError(Exception e, object errorReporter, string messageFormat, params object[] messageFormatArgs)
        {
            // A reporter of type FontData gives the prefix "[FontData] "; with no reporter the
            // prefix is empty.
            string classNamePrefix = errorReporter != null ? "[" + errorReporter.GetType().Name + "] " : string.Empty;
            string diagnosticMessage = SafeFormatter.SafeFormat(messageFormat, messageFormatArgs);
            string localizedEventMessageFormat = classNamePrefix + diagnosticMessage;

            // Only the exception overload reaches this branch, and it passes no reporter, so these
            // entries never carry a class prefix.
            if (e != null)
            {
                Log.Fatal(localizedEventMessageFormat, messageFormatArgs);
                Log.Fatal(classNamePrefix + "Exception is thrown: {0}", e);
            }
            else
            {
                Log.Error(localizedEventMessageFormat);
            }
        }
    }
}
