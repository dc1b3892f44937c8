using System;

namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// A range of time, in UTC.
    /// </summary>
    public interface ITimeRange
    {
        /// <summary>
        /// Gets the start of the range.
        /// </summary>
        DateTime Start { get; }

        /// <summary>
        /// Gets the end of the range.
        /// </summary>
        DateTime End { get; }
    }
}
