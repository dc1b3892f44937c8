using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Stores the focused Monitor cell data.
    /// </summary>
    public sealed class FocusedCellData : IEquatable<FocusedCellData>
    {
        /// <summary>
        /// Focused column.
        /// </summary>
        public readonly IPortfolioMonitorColumn FocusedColumn;

        /// <summary>
        /// Focused row.
        /// </summary>
        public readonly IPortfolioMonitorRow FocusedRow;

        /// <summary>
        /// Either part may be null, and such a cell still compares and hashes.
        /// </summary>
        public FocusedCellData(IPortfolioMonitorRow focusedRow, IPortfolioMonitorColumn focusedColumn)
        {
            FocusedRow = focusedRow;
            FocusedColumn = focusedColumn;
        }

        /// <summary>
        /// Indicates whether the current object is equal to FocusedCellData object.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(FocusedCellData other)
        {
            if (other == null)
                return false;
            // Both members are interface-typed, so == here is reference identity, not value
            // equality. Two distinct row objects describing the same row do not match.
            return FocusedRow == other.FocusedRow && FocusedColumn == other.FocusedColumn;
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        public override bool Equals(object obj)
        {
            // No reference shortcut here. A null or an object of another type gives false.
            return Equals(obj as FocusedCellData);
        }

        /// <summary>
        /// Serves as a hash function for a FocusedCellData.
        /// </summary>
        /// <returns>An integer value that specifies a hash value for FocusedCellData.</returns>
        public override int GetHashCode()
        {
            // Hashes the same two members that Equals compares, in the same order.
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, FocusedRow), FocusedColumn);
        }
    }
}
