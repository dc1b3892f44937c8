namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// Represents grid cell which user points with drag-'n-drop operation.
    /// </summary>
    /// <typeparam name="TColumn">Type of grid column.</typeparam>
    /// <typeparam name="TRow">Type of grid row.</typeparam>
    public class GridPositionInfo<TColumn, TRow>
    {
        /// <summary>
        /// Leaves every property at its default: Distance is null, and so are Column and ParentRow
        /// when they are reference types.
        /// </summary>
        public GridPositionInfo()
        {
        }

        /// <summary>
        /// Distance is nullable so that a target with no step (null) stays distinct from a zero
        /// step. Tag is the only property that can be set after construction.
        /// </summary>
        public GridPositionInfo(TColumn column, TRow parentRow, int? distance, object tag = null)
        {
            Column = column;
            ParentRow = parentRow;
            Distance = distance;
            Tag = tag;
        }

        /// <summary>
        /// Grid column.
        /// </summary>
        public TColumn Column { get; private set; }

        /// <summary>
        /// Grid row.
        /// </summary>
        public TRow ParentRow { get; private set; }

        /// <summary>
        /// Distance used to increment/decrement source value.
        /// </summary>
        public int? Distance { get; private set; }

        /// <summary>
        /// Any custom data associated with target location.
        /// </summary>
        public object Tag { get; set; }
    }
}
