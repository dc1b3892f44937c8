using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// Monitor context info.
    /// </summary>
    public sealed class MonitorContextInfo
    {
        /// <summary>
        /// Id of column.
        /// </summary>
        public int? ColumnId;

        /// <summary>
        /// Id of row.
        /// </summary>
        public int? RowId;

        /// <summary>
        /// Context.
        /// </summary>
        public MonitorContext Context;

        /// <summary>
        /// Tag.
        /// </summary>
        public object Tag;

        /// <summary>
        /// Check if monitorContext contains flag context type.
        /// </summary>
        /// <param name="monitorContext">Research context.</param>
        /// <param name="flag">Flag to check.</param>
        /// <returns>True if monitorContext contains flag. Else - false.</returns>
        public static bool HasFlag(MonitorContext monitorContext, MonitorContext flag)
        {
            // Every bit of flag must be set. If flag is zero, (x & 0) == 0 holds, so the result is
            // true for any context.
            return (monitorContext & flag) == flag;
        }

        /// <summary>
        /// Check if monitorContext contains at least on of the flags.
        /// </summary>
        /// <param name="monitorContext">Research context.</param>
        /// <param name="flags">Flags to check.</param>
        /// <returns>True if monitorContext contains at least one of the flags. Else - false.</returns>
        public static bool HasAtLeastOneFlag(MonitorContext monitorContext, MonitorContext flags)
        {
            // True when any bit is shared, so a zero flags value always gives false.
            return (monitorContext & flags) != 0;
        }

        /// <summary>
        /// Checks whether a given flag contains only the specified context flags, no more and no less.
        /// </summary>
        /// <param name="monitorContext">Research context.</param>
        /// <param name="flags">Flags to check for.</param>
        /// <returns>True if monitorContext contains only the supplied flags; otherwise false.</returns>
        public static bool HasNoOtherFlags(MonitorContext monitorContext, MonitorContext flags)
        {
            // True when monitorContext sets no bit outside flags, though it need not set all of
            // them. Example: context 0b01 against flags 0b11 gives true, while context 0b100 gives
            // false.
            return ((monitorContext | flags) == flags);
        }

        /// <summary>
        /// Check if the monitorContext contains Multiple flag.
        /// </summary>
        /// <param name="monitorContext">Research context.</param>
        /// <returns>True if monitorContext contains Multiple flag. Else - false.</returns>
        public static bool IsMultipleContext(MonitorContext monitorContext)
        {
            return HasFlag(monitorContext, MonitorContext.Multiple);
        }

        /// <summary>
        /// Checks whether the provided monitor context is believed to be an indicator header only.
        /// </summary>
        /// <param name="monitorContext">Monitor context to check.</param>
        /// <returns>True if monitor context is believed to be an indicator header only contexted.</returns>
        public static bool IsIndicatorHeader(MonitorContext monitorContext)
        {
            // All three checks must pass: no bits beyond MultipleIndicatorHeader, all Header bits
            // present, and at least one Indicator bit. A header context without an indicator bit
            // fails.
            return (HasNoOtherFlags(monitorContext, MonitorContext.MultipleIndicatorHeader) &&
                HasFlag(monitorContext, MonitorContext.Header) && HasAtLeastOneFlag(monitorContext, MonitorContext.Indicator));
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            // Tag is left out of the text.
            return new ToStringUtility(typeof(MonitorContextInfo)).
                Append("ColumnId", ColumnId).Append("RowId", RowId).
                Append("Context", Context).ToString();
        }
    }
}
