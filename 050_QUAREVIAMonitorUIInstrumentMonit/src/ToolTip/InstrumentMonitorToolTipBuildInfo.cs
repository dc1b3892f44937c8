using QUAREVIA.Framework.UI.Controls.ToolTip.CustomControls;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.ToolTip
{
  /// <summary>
  /// Class implements aggregation of "state-finding" logic.
  /// </summary>
  internal sealed class InstrumentMonitorToolTipBuildInfo
  {
    public readonly IVirtualTableCellUI Cell;
    public readonly IVirtualTableRowUI Row;
    public readonly IVirtualTableColumnUI Column;
    public readonly IVirtualTableUI Table;
    public TableToolTipControl TableControl;
    public bool IsRowCollapsed;

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="table">Represents <see cref="IVirtualTableUI"/> instance.</param>
    /// <param name="column">Represents <see cref="IVirtualTableColumnUI"/> instance.</param>
    /// <param name="row">Represents <see cref="IVirtualTableRowUI"/> instance.</param>
    public InstrumentMonitorToolTipBuildInfo(IVirtualTableUI table, 
                                             IVirtualTableColumnUI column, 
                                             IVirtualTableRowUI row)
    {
      // Only the table is required; column and row may be null.
      Table = table.EnsureArgumentNotNull("table");
      Column = column;
      Row = row;
      // The cell is resolved only when both column and row are present.
      Cell = getCell(Table, Column, Row);
    }

    /// <summary>
    /// Gets a value specifying whether <see cref="TableControl"/> is required.
    /// </summary>
    public bool RequireTableControl
    {
      get
      {
        // A table control is needed for any cell, or for a condition row that is not collapsed.
        return Cell != null
               || 
               (Row != null && !Row.IsCollapsed && Row.IsCondition);
      }
    }

    /// <summary>
    /// Gets a value specifying whether <see cref="IsRowCollapsed"/> is required.
    /// </summary>
    public bool RequireIsRowCollapsed
    {
      get { return Row != null || Cell != null; }
    }

    /// <summary>
    /// Calculates <see cref="InstrumentMonitorToolTipType"/> based on build info.
    /// </summary>
    /// <returns><see cref="InstrumentMonitorToolTipType"/> instance.</returns>
    public InstrumentMonitorToolTipType CalcToolTipType()
    {
      if (Cell != null)
      {
        // && binds before ||, so this is EmptyCell when (no data and row not collapsed) or the
        // status is Acknowledged or None. A collapsed row without data still gets Cell.
        // IsRowCollapsed must be set before this call.
        if(!Cell.State.HasData && !IsRowCollapsed || inConractResolutionState(Cell))
          return InstrumentMonitorToolTipType.EmptyCell;

        return InstrumentMonitorToolTipType.Cell;
      }

      if (Row == null && Column == null)
        return InstrumentMonitorToolTipType.Empty;

      // This also covers a column and row whose cell the table did not return.
      if (Column != null)
        return InstrumentMonitorToolTipType.Column;

      if (IsRowCollapsed)
        return InstrumentMonitorToolTipType.CollapsedRow;

      return InstrumentMonitorToolTipType.ExpandedRow;
    }

    private static bool inConractResolutionState(IVirtualTableCellUI vCell)
    {
      MonitorCellStatus s = vCell.State.Status;
      // Treats Acknowledged and None as in-resolution states, which yield the empty-cell tooltip.
      return s == MonitorCellStatus.Acknowledged || s == MonitorCellStatus.None;
    }

    private static IVirtualTableCellUI getCell(IVirtualTableUI vTable, 
                                               IVirtualTableColumnUI vColumn, 
                                               IVirtualTableRowUI vRow)
    {
      if (vColumn == null || vRow == null)
        return null;

      return vTable.GetCell(vColumn, vRow);
    }
  }
}
