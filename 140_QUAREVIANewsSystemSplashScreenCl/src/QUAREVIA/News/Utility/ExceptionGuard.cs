using System;
using QUAREVIA.Framework.Core.Utility.Exceptions;

namespace QUAREVIA.News.Utility
{
    /// <summary>
    /// Reporting of exceptions that the news parts catch but did not expect: each goes to the
    /// process-wide <see cref="ExceptionProcessor"/>, which logs it and tells the application.
    /// </summary>
    public static class ExceptionGuard
    {
        /// <summary>
        /// Reports <paramref name="exception"/> with <paramref name="message"/>, which says where
        /// it was caught.
        /// </summary>
        public static void ProcessException(this Exception exception, string message)
        {
            ExceptionProcessor.Instance.ReportException(Guard.ArgumentNotNull(exception, "exception"), message);
        }
    }
}
