/*
 * Holds one filter pass: the indices that matched the flags and those that did not, each in input
 * order; both lists are required non-null.
 */
#region

using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.Monitor.Service.MonitorController.CellSleeping{
    internal sealed class CellStateFilterResult{
        #region Constructors

        public CellStateFilterResult(IList<int> matchedIndices, IList<int> unmatchedIndices){
            MatchedIndices = matchedIndices.EnsureArgumentNotNull("matchedIndices");
            UnmatchedIndices = unmatchedIndices.EnsureArgumentNotNull("unmatchedIndices");
        }

        #endregion

        #region Data

        public readonly IList<int> MatchedIndices;
        public readonly IList<int> UnmatchedIndices;

        #endregion
    }
}
