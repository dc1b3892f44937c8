/*
 * Helpers for the instrument monitor's virtual table: deciding whether a cell may drive an alert,
 * collecting the rows that belong to one study position, and turning a cell's resolution and
 * request state into a MonitorCellState. The alert check uses CheckCellStudyCompatibility, which
 * reads the state a cell already holds; GetCellState is where such a state is worked out from the
 * owner's symbol and the indicator's condition or output.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable
{
    using System;
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Market.Domain.Data;
    using QUAREVIA.Market.Service.StudyEngineContract;
    using QUAREVIA.Monitor.Domain.Data;
    using QUAREVIA.Monitor.Domain.Data.Identifiers;
    using QUAREVIA.Monitor.Service.Resources;
    using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
    using QUAREVIA.Monitor.Service.MonitorControllerContract;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;

    internal static class VirtualTableUtils
    {
        /// <summary>
        /// Checks run in order: a hidden row, a row under a collapsed parent, a hidden indicator or
        /// a cell whose state is DataNotApplicable all return false. After that, toUseOutputs picks
        /// the kind of cell. With false, only condition cells pass; with true, only output cells
        /// that are not outputs of a child study pass.
        /// </summary>
        public static bool IsCellEnabledForAlerts(this IVirtualTableRow row, int columnIndex, bool toUseOutputs)
        {
            if (!row.IsVisible)
            {
                return false;
            }

            if (row.ParentRow != null && row.ParentRow.IsCollapsed)
            {
                return false;
            }
            
            IVirtualTableCell cell = row[columnIndex];
            IndicatorData indicator = cell.Indicator;
            if (!indicator.IsVisible || !CheckCellStudyCompatibility(cell.CellAsUI))
            {
                return false;
            }

            if (!toUseOutputs)
            {
                return indicator.IsCondition;
            }

            return !indicator.IsChildStudyOutput && (!indicator.IsCondition);
        }
        
        #region Indicator study compatibility mechanisms

        public static IList<IVirtualTableRow> GetAllRowsOfStudy(IVirtualTable virtualTable, StudyPositionInTree studyPositionInTree)
        {
            // Uses a predicate that is always true, so every row at that study position is
            // returned.
            return GetAllRowsOfStudy(virtualTable, studyPositionInTree, c => true);
        }

        public static IList<IVirtualTableRow> GetAllRowsOfStudy(
            IVirtualTable virtualTable, StudyPositionInTree studyPositionInTree,
            Predicate<IVirtualTableRow> predicate)
        {
            virtualTable.VerifyArgumentNotNull("virtualTable");
            studyPositionInTree.VerifyArgumentNotNull("studyPositionInTree");
            predicate.VerifyArgumentNotNull("predicate");

            List<IVirtualTableRow> result = new List<IVirtualTableRow>();
            for (int i = 0; i < virtualTable.RowsCount; ++i)
            {
                IVirtualTableRow row = virtualTable.GetRow(i);
                // The static Equals tolerates null positions, and the predicate runs only for rows
                // whose position matches. The result keeps table order.
                if (Equals(row.Indicator.StudyPositionInTree, studyPositionInTree) && predicate(row))
                {
                    result.Add(row);
                }
            }

            return result;
        }
        #endregion

        #region Cell's state

        // Get current resolving status view for the specified instrument condition/study symbol specification cell
        public static MonitorCellState GetCellState(IVirtualTableCellOwner cellOwner, IndicatorData indicatorData, bool hasValue)
        {
            // This reads indicatorData before the owner check, so indicatorData must not be null
            // even when cellOwner is null.
            bool isCondition = indicatorData.IsCondition;
            if (cellOwner == null)
            {
                return MonitorUtils.GetMonitorCellState(MonitorCellStatus.Undefined);
            }

            // Check status of symbol
            if (cellOwner.SymbolSpecification.ResolveState != ResolveState.Resolved)
            {
                return MonitorUtils.GetMonitorCellState(MonitorCellStatus.ContractResolutionInProgress);
            }

            // A condition row with no condition, or an output row whose output is missing or
            // hidden, has nothing to request, so it is reported as Undefined.
            if ((isCondition && indicatorData.Condition == null) ||
                (!isCondition && (indicatorData.Output == null || !indicatorData.Output.IsVisible)))
            {
                return MonitorUtils.GetMonitorCellState(MonitorCellStatus.Undefined);
            }

            ValueRequestState valueRequestState;
            if (isCondition)
            {
                valueRequestState = indicatorData.Condition.ValueRequestState;
            }
            else
            {
                valueRequestState = indicatorData.Output.ValueRequestState;
            }

            // With both states known, the cell status comes from the request state and whether a
            // value has arrived.
            return MonitorUtils.GetMonitorCellState(CellBase.GetCellStatus(valueRequestState, hasValue));
        }
        #endregion

        public static bool CheckCellStudyCompatibility(IVirtualTableCellUI cell)
        {
            cell.VerifyArgumentNotNull("cell");

            // Every status except DataNotApplicable counts as compatible, including Undefined and
            // resolution in progress.
            return cell.State.Status != MonitorCellStatus.DataNotApplicable;
        }
    }
}
