using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.UI.InstrumentMonitor.InstrumentMonitorGrid;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.Utility
{
  /// <summary>
  /// Class implements the provider of the <see cref="ViewAreaInfo"/>.
  /// </summary>
  internal static class ViewAreaInfoProvider
  {
    /// <summary>
    /// Gets <see cref="ViewAreaInfo"/> by the mouse position.
    /// </summary>
    /// <param name="hitInfo">Represents <see cref="TreeList"/> part which was hitted.</param>
    /// <param name="dataSource">Represents <see cref="InstrumentMonitorDataSource"/> instance.</param>
    /// <returns>New <see cref="ViewAreaInfo"/> instance.</returns>
    public static ViewAreaInfo GetViewAreaInfo(TreeListHitInfo hitInfo, InstrumentMonitorDataSource dataSource)
    {
      // Null inputs return the shared Unknown instance rather than a new one.
      if (hitInfo == null || dataSource == null)
        return ViewAreaInfo.Unknown;

      IVirtualTableColumnUI vColumn = null;
      // The lookup may still return null. GetContext then reports a Column hit as
      // BlankColumnHeader.
      if (hitInfo.Column != null)
        vColumn = dataSource.GetColumn(hitInfo.Column);

      IVirtualTableRowUI vRow = null;
      if (hitInfo.Node != null)
        vRow = dataSource.GetRow(hitInfo.Node);

      MonitorContext monitorContext = GetContext(hitInfo.HitInfoType, vColumn, vRow);
      // The table is attached for every hit type, including blank areas and Undefined contexts.
      return new ViewAreaInfo(monitorContext, vColumn, vRow, dataSource.VirtualTable);
    }

    /// <summary>
    /// Gets the <see cref="ViewAreaInfo"/> by the chart header info.
    /// </summary>
    /// <param name="column">Represents <see cref="TreeListColumn"/> which <see cref="IVirtualTableColumnUI"/> should be obtained.</param>
    /// <param name="dataSource">Represents <see cref="InstrumentMonitorDataSource"/> instance.</param>
    /// <returns>New <see cref="ViewAreaInfo"/> instance.</returns>
    public static ViewAreaInfo GetChartHeaderInfo(TreeListColumn column, InstrumentMonitorDataSource dataSource)
    {
      if (dataSource == null || column == null)
        return ViewAreaInfo.Unknown;

      var vColumn = dataSource.GetColumn(column);
      // A column that cannot be resolved yields Unknown rather than a blank header context.
      if (vColumn == null)
        return ViewAreaInfo.Unknown;

      const MonitorContext monitorContext = MonitorContext.ColumnHeader;
      return new ViewAreaInfo(monitorContext, vColumn, null, dataSource.VirtualTable);
    }

    /// <summary>
    /// Gets  the <see cref="ViewAreaInfo"/> for the chart indicator header.
    /// </summary>
    /// <param name="node"><see cref="TreeListNode"/> which should be checked.</param>
    /// <param name="dataSource"><see cref="InstrumentMonitorDataSource"/> instance.</param>
    /// <returns>New <see cref="ViewAreaInfo"/> instance.</returns>
    public static ViewAreaInfo GetIndicatorHeaderInfo(TreeListNode node, InstrumentMonitorDataSource dataSource)
    {
      if (dataSource == null || node == null)
        return ViewAreaInfo.Unknown;

      var vRow = dataSource.GetRow(node);
      if (vRow == null)
        return ViewAreaInfo.Unknown;

      // Condition rows get their own header context, so callers can tell them apart from ordinary
      // rows.
      var monitorContext = vRow.IsCondition
        ? MonitorContext.RowConditionHeader
        : MonitorContext.RowHeader;
      return new ViewAreaInfo(monitorContext, null, vRow, dataSource.VirtualTable);
    }

    /// <summary>
    /// Gets the <see cref="MonitorContext"/> by specified context parameters.
    /// </summary>
    /// <param name="hitInfoType">Represents the hit information type.</param>
    /// <param name="vColumn">Column.</param>
    /// <param name="vRow">Row.</param>
    /// <returns>Returns corresponding <see cref="MonitorContext"/> enum value.</returns>
    public static MonitorContext GetContext(HitInfoType hitInfoType,
                                            IVirtualTableColumnUI vColumn,
                                            IVirtualTableRowUI vRow)
    {
      switch (hitInfoType)
      {
        case HitInfoType.BehindColumn:
          return MonitorContext.ColumnPanelHeader;

        case HitInfoType.Column:
          if (vColumn == null)
            return MonitorContext.BlankColumnHeader;
          return MonitorContext.ColumnHeader;

        case HitInfoType.Empty:
          return MonitorContext.BlankArea;

        // State image hits are classified the same way as cell hits.
        case HitInfoType.StateImage:
        case HitInfoType.Cell:
          if (vRow == null)
          {
            Log.Error("[ViewAreaInfoProvider.GetContext] Not expected context of Instrument Monitor!");
            return MonitorContext.Undefined;
          }

          // Flags are combined with bitwise OR: one flag for row versus cell, another for
          // condition versus regular row. For example, a condition row with a resolved column
          // gives Cell | ConditionRow.
          var monitorContext = MonitorContext.Undefined |
                               (vColumn == null 
                                  ? MonitorContext.Row 
                                  : MonitorContext.Cell) |
                               (vRow.IsCondition 
                                  ? MonitorContext.ConditionRow 
                                  : MonitorContext.RegularRow);

          return monitorContext;

        // Every other hit type, such as row indicator edges, maps to Undefined, which makes
        // IsUnknown true.
        default:
          return MonitorContext.Undefined;
      }
    }
  }
}
