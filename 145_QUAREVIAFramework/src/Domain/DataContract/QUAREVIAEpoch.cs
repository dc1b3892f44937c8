using System;

namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// Time constants of the system.
    /// </summary>
    public static class QUAREVIAEpoch
    {
        /// <summary>
        /// The earliest time the system deals with (1970-01-01 UTC); used as the empty time.
        /// </summary>
        public static readonly DateTime EARLIEST_TIME = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }
}
