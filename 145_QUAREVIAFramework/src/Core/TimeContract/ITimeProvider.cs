namespace QUAREVIA.Framework.Core.TimeContract
{
    using System;

    /// <summary>
    /// The current UTC time as the server knows it.
    /// </summary>
    public interface ITimeProvider
    {
        /// <summary>
        /// Raised when the server time changes.
        /// </summary>
        event TimeChanged ServerUtcTimeChanged;

        /// <summary>
        /// The current server UTC time.
        /// </summary>
        DateTime GetUTCTime();
    }
}
