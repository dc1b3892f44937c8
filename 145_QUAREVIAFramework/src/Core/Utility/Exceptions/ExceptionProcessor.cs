using System;

namespace QUAREVIA.Framework.Core.Utility.Exceptions
{
    /// <summary>
    /// The process-wide point where caught but unexpected exceptions are reported: each report is
    /// logged and handed to the subscribers of <see cref="ExceptionOccurred"/> (an application's
    /// start-up code subscribes to handle them like unhandled exceptions).
    /// </summary>
    public sealed class ExceptionProcessor
    {
        private static readonly ExceptionProcessor _instance = new ExceptionProcessor();

        private ExceptionProcessor()
        {
        }

        /// <summary>
        /// Raised for each reported exception with the exception and the message that came with it.
        /// </summary>
        public event Action<Exception, string> ExceptionOccurred;

        /// <summary>The single instance.</summary>
        public static ExceptionProcessor Instance
        {
            get { return _instance; }
        }

        /// <summary>Logs <paramref name="exception"/> and raises <see cref="ExceptionOccurred"/>.</summary>
        public void ReportException(Exception exception, string lastMessage)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(exception, "exception");

            Log.Error(exception, "[ExceptionProcessor.ReportException] {0}", lastMessage);
            EventsHelper.SafeInvoke(ExceptionOccurred, exception, lastMessage);
        }
    }
}
