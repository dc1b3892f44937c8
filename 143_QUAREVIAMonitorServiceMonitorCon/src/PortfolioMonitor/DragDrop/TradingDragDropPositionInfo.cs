/*
 * Wraps a grid cell position as trading-specific info. It accepts only trading columns on
 * portfolio rows whose distance points at an existing row. Distance counts from the parent row: 0
 * is the parent itself and n is its n-th direct child. Create builds instances from a generic grid
 * position and ChangeDistance derives a moved copy. Equality and hashing use the identity of the
 * column and parent row, plus the distance.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DragDrop
{
    /// <summary>
    /// Class represents a cell location info.
    /// </summary>
    internal sealed class TradingDragDropPositionInfo : GridPositionInfo<PortfolioMonitorTradingColumn, PortfolioMonitorRow>
    {
        #region Ctor

        private TradingDragDropPositionInfo(PortfolioMonitorTradingColumn column, PortfolioMonitorRow parentRow, int? distance, object tag = null)
            : base(column, parentRow, distance, tag)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns row which is located in the corresponding position of the grid. Null if row is not exist.
        /// </summary>
        public IPortfolioMonitorRow Row
        {
            // Null when the distance is missing or lies beyond the parent's direct children.
            get { return getRowByDistance(ParentRow, Distance); }
        }
        /// <summary>
        /// Max distance of the position relative to the parent row.
        /// </summary>
        public int MaxDistance
        {
            // A collapsed row allows only distance 0. Otherwise all descendants are counted
            // recursively; for example, two children where the first has three children of its own
            // gives 2 + 3 = 5.
            get { return (ParentRow.IsCollapsed ? 0 : getChildRowsCount(ParentRow)); }
        }
        /// <summary>
        /// Returns a trading entity type associated with the location.
        /// </summary>
        public TradingEntityType TradingEntityType
        {
            get { return Column.TradingEntitySpecification.TradingEntityType; }
        }

        /// <summary>
        /// Returns a trading entity id associated with the location.
        /// </summary>
        public TradingEntityId TradingEntityId
        {
            get { return Column.TradingEntityId; }
        }

        /// <summary>
        /// Returns the symbol id associated with the location.
        /// </summary>
        public SymbolId SymbolId
        {
            get { return ParentRow.SymbolId; }
        }

        #endregion

        #region Static methods

        public static TradingDragDropPositionInfo Create(GridPositionInfo<IPortfolioMonitorColumn, IPortfolioMonitorRow> positionInfo)
        {
            if (positionInfo == null)
                return null;

            var dataSourceColumn = positionInfo.Column as PortfolioMonitorTradingColumn;
            var dataSourceRow = positionInfo.ParentRow as PortfolioMonitorRow;

            if (dataSourceColumn == null || dataSourceRow == null)
                return null;

            // Rejects positions that do not resolve to a row, for example distance 4 on a parent
            // with three children.
            if (getRowByDistance(dataSourceRow, positionInfo.Distance) == null)
                return null;

            return new TradingDragDropPositionInfo(dataSourceColumn, dataSourceRow, positionInfo.Distance, positionInfo.Tag);
        }

        /// <summary>
        /// Returns the same instance when the distance is unchanged. Otherwise it returns a new
        /// instance that carries the column and parent row but not the tag.
        /// </summary>
        public static TradingDragDropPositionInfo ChangeDistance(TradingDragDropPositionInfo positionInfo, int newDistance)
        {
            if (positionInfo != null && positionInfo.Distance == newDistance)
                return positionInfo;
            return new TradingDragDropPositionInfo(positionInfo.Column, positionInfo.ParentRow, newDistance);
        }

        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            if (!(obj is TradingDragDropPositionInfo other))
                return false;
            // Compares column and parent row by reference, so infos for distinct but equal-looking
            // row objects are unequal; the tag takes no part.
            return ReferenceEquals(other.Column, Column) &&
                   ReferenceEquals(other.ParentRow, ParentRow) &&
                   other.Distance == Distance;
        }

        /// <summary>
        /// Hashes the same three fields that Equals compares, so equal instances get equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = HashCodeUtility.SEED;
                hash = HashCodeUtility.hash(hash, Column);
                hash = HashCodeUtility.hash(hash, ParentRow);
                hash = HashCodeUtility.hash(hash, Distance);
                return hash;
            }
        }

        #endregion

        #region Service methods

        /// <summary>
        /// Counts every descendant, not only the direct children, by recursing through each child's
        /// rows.
        /// </summary>
        private static int getChildRowsCount(IPortfolioMonitorRow row)
        {
            int rowsCount = row.ChildRows.Count;
            foreach (IPortfolioMonitorRow childRow in row.ChildRows)
            {
                rowsCount += getChildRowsCount(childRow);
            }
            return rowsCount;
        }

        private static IPortfolioMonitorRow getRowByDistance(IPortfolioMonitorRow parentRow, int? distance)
        {
            // Valid range is 0 through the direct child count. For example, with three children,
            // distance 2 gives ChildRows[1] and distance 4 gives null.
            if (parentRow == null || !distance.HasValue || (distance < 0 || distance > parentRow.ChildRows.Count))
                return null;

            return (distance == 0 ? parentRow : parentRow.ChildRows[distance.Value - 1]);
        }

        #endregion
    }
}
