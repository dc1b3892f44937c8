using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using System;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// Represents information about how much symbols were processed when reloading a Monitor.
    /// </summary>
    public sealed class MetricsData : IEquatable<MetricsData>
    {
        /// <summary>
        /// Counts are stored as given. Nothing checks that a completed count stays at or below its
        /// total, and totals may grow while a reload is still running.
        /// </summary>
        public MetricsData(int symbolsCompletedCount, int symbolsTotalCount,
            int cellsCompletedCount, int cellsTotalCount,
            int studiesCompletedCount, int studiesTotalCount)
        {
            SymbolsCompletedCount = symbolsCompletedCount;
            SymbolsTotalCount = symbolsTotalCount;
            CellsCompletedCount = cellsCompletedCount;
            CellsTotalCount = cellsTotalCount;
            StudiesCompletedCount = studiesCompletedCount;
            StudiesTotalCount = studiesTotalCount;
        }

        /// <summary>
        /// The number of symbols which processed.
        /// </summary>
        public int SymbolsCompletedCount { get; private set; }

        /// <summary>
        /// The number of symbols. All symbols in Monitor which need data request.
        /// </summary>
        public int SymbolsTotalCount { get; private set; }

        /// <summary>
        /// The number of cells processed.
        /// </summary>
        public int CellsCompletedCount { get; private set; }

        /// <summary>
        /// The count of all cells in Monitor.
        /// </summary>
        public int CellsTotalCount { get; private set; }

        /// <summary>
        /// The count of studies done.
        /// </summary>
        public int StudiesCompletedCount { get; private set; }

        /// <summary>
        /// The count of all studies must be done.
        /// </summary>
        public int StudiesTotalCount { get; private set; }
        
        /// <summary>
        /// Returns true if all metrics data must be loaded (if requested).
        /// </summary>
        /// <remarks>
        /// Note that count of loaded symbols can be less than a count of symbols
        /// which needs to load via reload the monitor content while real loading.
        /// For example: monitor can contains only one symbol, but have 2 expanded constituents.
        /// We request quotes while processing the symbol and add it to processed only when quotes are arrived.
        /// So, if you have one simple symbol:
        /// {SymbolsCompletedCount=0,SymbolsTotalCount=1}
        /// then request quotes for it and add it to the expanded tree:
        /// {SymbolsCompletedCount=0,SymbolsTotalCount=3}
        /// and then new constituents' data was arrived:
        /// {SymbolsCompletedCount=1,SymbolsTotalCount=1}
        /// and then the source symbol quotes arrived:
        /// {SymbolsCompletedCount=2,SymbolsTotalCount=3}
        /// </remarks>
        public bool IsCompleted
        {
            get
            {
                // All three pairs must be equal at once. A reload with every count zero reports
                // completed, while symbols at {2 of 3} with cells and studies done does not.
                return SymbolsCompletedCount == SymbolsTotalCount &&
                    CellsCompletedCount == CellsTotalCount && StudiesCompletedCount == StudiesTotalCount;
            }
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="other">The Object to compare with the current Object.</param>
        public bool Equals(MetricsData other)
        {
            // Null returns early so the comparisons below can read other's properties.
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Value equality over all six counts. Two snapshots taken at different moments compare
            // equal whenever their numbers match.
            return other.SymbolsCompletedCount == SymbolsCompletedCount &&
                other.SymbolsTotalCount == SymbolsTotalCount &&
                other.CellsCompletedCount == CellsCompletedCount &&
                other.CellsTotalCount == CellsTotalCount &&
                other.StudiesCompletedCount == StudiesCompletedCount &&
                other.StudiesTotalCount == StudiesTotalCount;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// An integer value computed by the addition operation for the following group of (member field, integer value) pairs:
        /// <list type="table">
        /// <listheader>
        ///  <term>Member Field</term>
        /// <description>Integer Value</description>
        /// </listheader>
        /// <item>
        ///  <term><see cref="SymbolsCompletedCount"/></term>
        ///  <description><see cref="SymbolsCompletedCount"/>.GetHashCode()</description>
        /// </item>
        /// <item>
        ///  <term><see cref="SymbolsTotalCount"/></term>
        ///  <description><see cref="SymbolsTotalCount"/>.GetHashCode()</description>
        /// </item>
        /// <item>
        ///  <term><see cref="CellsCompletedCount"/></term>
        ///  <description><see cref="CellsCompletedCount"/>.GetHashCode()</description>
        /// </item>
        /// <item>
        ///  <term><see cref="CellsTotalCount"/></term>
        ///  <description><see cref="CellsTotalCount"/>.GetHashCode()</description>
        /// </item>
        /// <item>
        ///  <term><see cref="StudiesCompletedCount"/></term>
        ///  <description><see cref="StudiesCompletedCount"/>.GetHashCode()</description>
        /// </item>
        /// <item>
        ///  <term><see cref="StudiesTotalCount"/></term>
        ///  <description><see cref="StudiesTotalCount"/>.GetHashCode()</description>
        /// </item>
        /// </list>
        /// </returns>
        public override int GetHashCode()
        {
            // Every count that Equals reads is folded in, so equal instances hash alike. Keep this
            // list in step with Equals when a count is added. Changing the fold order changes
            // every hash value.
            int hashCode = HashCodeUtility.SEED;
            hashCode = HashCodeUtility.hash(hashCode, SymbolsCompletedCount);
            hashCode = HashCodeUtility.hash(hashCode, SymbolsTotalCount);
            hashCode = HashCodeUtility.hash(hashCode, CellsCompletedCount);
            hashCode = HashCodeUtility.hash(hashCode, CellsTotalCount);
            hashCode = HashCodeUtility.hash(hashCode, StudiesCompletedCount);
            hashCode = HashCodeUtility.hash(hashCode, StudiesTotalCount);
            return hashCode;
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        public override bool Equals(object obj) { return Equals(obj as MetricsData); }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return
                new ToStringUtility(typeof(MetricsData)).Append("SymbolsCompletedCount ", SymbolsCompletedCount)
                    .Append("SymbolsTotalCount ", SymbolsTotalCount).Append("CellsCompletedCount ", CellsCompletedCount).
                    Append("CellsTotalCount ", CellsTotalCount).Append("StudiesCompletedCount ", StudiesCompletedCount).
                    Append("StudiesTotalCount ", StudiesTotalCount).ToString();
        }
    }
}
