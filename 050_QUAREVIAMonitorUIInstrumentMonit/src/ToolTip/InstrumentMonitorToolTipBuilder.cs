/*
 * Turns a tree-list hit into tool tip content. The hit column and node are mapped to virtual-table
 * column and row and wrapped in a build info that picks the tool tip type. One content object is
 * cached per type and replaced when it cannot be updated in place. A single TableToolTipControl is
 * created lazily and shared by every build info that needs it. In once-per-entry mode the last hit
 * is remembered between calls, and MonitorCursor forgets it when the cursor leaves that hit's
 * bounds.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Framework.UI.Controls.ToolTip.CustomControls;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.InstrumentMonitor.InstrumentMonitorGrid;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.ToolTip
{
  /// <summary>
  /// Class builds the content of tool tip depending on current hit info.
  /// </summary>
  internal sealed class InstrumentMonitorToolTipBuilder : IDisposable
  {
    private readonly InstrumentMonitorDataSource _dataSource;

    private TreeListHitInfo _lastHitInfo;

    private TableToolTipControl _tableControl;

    /// <summary>
    /// Keyed by tool tip type, so at most one content object lives per type; a replaced entry is
    /// disposed before being overwritten, and all are disposed and the dictionary set to null by
    /// Dispose.
    /// </summary>
    private Dictionary<InstrumentMonitorToolTipType, InstrumentMonitorToolTipContentInfo> _contents =
      new Dictionary<InstrumentMonitorToolTipType, InstrumentMonitorToolTipContentInfo>();

    private readonly MonitorToolTipStyle _toolTipStyle;

    /// <summary>
    /// When true, a hit whose mouse point differs from the remembered one is suppressed until the
    /// remembered hit is cleared.
    /// </summary>
    private readonly bool _toShowOnceOnObjectEntering;

    /// <summary>
    /// Initializes a new instance of the <see cref="InstrumentMonitorToolTipBuilder"/> class.
    /// </summary>
    /// <param name="dataSource">Represents <see cref="InstrumentMonitorDataSource"/> instance.</param>
    /// <param name="toolTipStyle"><see cref="MonitorToolTipStyle"/>.</param>
    /// <param name="toShowOnceOnObjectEntering">Specifies whether a tool tip should appear once when an object is entered.</param>
    public InstrumentMonitorToolTipBuilder(InstrumentMonitorDataSource dataSource, 
                                           MonitorToolTipStyle toolTipStyle, 
                                           bool toShowOnceOnObjectEntering)
    {
      _dataSource = dataSource.EnsureArgumentNotNull("dataSource"); 
      _toolTipStyle = toolTipStyle.EnsureArgumentNotNull("toolTipStyle");
      _toShowOnceOnObjectEntering = toShowOnceOnObjectEntering;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InstrumentMonitorToolTipBuilder"/> class.
    /// </summary>
    /// <param name="dataSource">Represents <see cref="InstrumentMonitorDataSource"/> instance.</param>
    /// <param name="toolTipStyle"><see cref="MonitorToolTipStyle"/>.</param>
    public InstrumentMonitorToolTipBuilder(InstrumentMonitorDataSource dataSource, MonitorToolTipStyle toolTipStyle)
      : this(dataSource, toolTipStyle, false)
    {
    }

    /// <summary>
    /// Gets the content of tool tip depending on the hit information.
    /// </summary>
    /// <param name="hitInfo">Represents <see cref="TreeListHitInfo"/> instance.</param>
    /// <param name="content">Represents <see cref="ToolTipItemsCollection"/>.</param>
    /// <returns><c>true</c> if the tool tip should be shown.</returns>
    public bool BuildContent(TreeListHitInfo hitInfo, ToolTipItemsCollection content)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(hitInfo, "hitInfo");
      QUAREVIAUtils.VerifyArgumentNotNull(content, "content");

      if (!checkToolTipShouldBeShown(hitInfo))
        return false;

      var buildInfo = calcBuildInfo(hitInfo);
      var toolTipType = buildInfo.CalcToolTipType();

      InstrumentMonitorToolTipContentInfo contentInfo;
      // The first hit of a given type creates and caches its content object; later hits of that
      // type reuse it.
      if (!_contents.TryGetValue(toolTipType, out contentInfo))
      {
        contentInfo = new InstrumentMonitorToolTipContentInfo(buildInfo, _toolTipStyle);
        _contents.Add(toolTipType, contentInfo);
      }

      // A false result means the cached content cannot be refilled from this build info, so it is
      // disposed and a fresh one is built and stored under the same key. The second TryUpdate
      // result is not checked; HasContent alone decides the return value.
      var wasUpdated = contentInfo.TryUpdate(content, buildInfo);
      if (!wasUpdated)
      {
        contentInfo.Dispose();

        contentInfo = new InstrumentMonitorToolTipContentInfo(buildInfo, _toolTipStyle);
        contentInfo.TryUpdate(content, buildInfo);

        _contents[toolTipType] = contentInfo;
      }

      return contentInfo.HasContent;
    }

    /// <summary>
    /// Recalculate tracking object for hidden tool tips.
    /// </summary>
    /// <param name="cursorPosition">Mouse position.</param>
    public void MonitorCursor(System.Drawing.Point cursorPosition)
    {
      // Only a cursor that moved outside the bounds of the remembered hit clears it; moving within
      // those bounds keeps the tool tip suppressed.
      if (_lastHitInfo != null && _lastHitInfo.MousePoint != cursorPosition)
        if (!_lastHitInfo.Bounds.Contains(cursorPosition))
          ResetCursorMonitoring();
    }

    /// <summary>
    /// Resets memory of recalculation tracking object.
    /// </summary>
    public void ResetCursorMonitoring()
    {
      _lastHitInfo = null;
    }

    private TableToolTipControl getOrCreateTableControl()
    {
      if (_tableControl == null)
        _tableControl = new TableToolTipControl();

      return _tableControl;
    }

    private InstrumentMonitorToolTipBuildInfo calcBuildInfo(TreeListHitInfo hitInfo)
    {
      var result = new InstrumentMonitorToolTipBuildInfo(_dataSource.VirtualTable, 
                                                         getColumn(hitInfo), 
                                                         getRow(hitInfo));

      // The shared control is attached only for a cell or an expanded condition row; otherwise
      // TableControl stays null.
      if (result.RequireTableControl)
        result.TableControl = getOrCreateTableControl();

      if (result.RequireIsRowCollapsed)
        result.IsRowCollapsed = hitInfo.Node.HasChildren && !hitInfo.Node.Expanded;

      return result;
    }

    private IVirtualTableColumnUI getColumn(TreeListHitInfo hitInfo)
    {
      if (hitInfo.Column == null)
        return null;

      // A column edge yields no column, so the hit falls through to a row or Empty tool tip.
      if (hitInfo.HitInfoType == HitInfoType.ColumnEdge)
        return null;

      return _dataSource.GetColumn(hitInfo.Column);
    }

    private IVirtualTableRowUI getRow(TreeListHitInfo hitInfo)
    {
      if (hitInfo.Node == null)
        return null;

      switch (hitInfo.HitInfoType)
      {
        // These node parts yield no row; if the column is also null the tool tip type becomes
        // Empty.
        case HitInfoType.RowIndicatorEdge:
        case HitInfoType.Button:
        case HitInfoType.StateImage:
        case HitInfoType.SelectImage:
        case HitInfoType.RowFooter:
          return null;
      }

      return _dataSource.GetRow(hitInfo.Node);
    }

    private bool checkToolTipShouldBeShown(TreeListHitInfo hitInfo)
    {
      if (!_toShowOnceOnObjectEntering)
        return true;

      // The current hit is remembered on every call, even when the result is false.
      var prevHitInfo = _lastHitInfo;
      _lastHitInfo = hitInfo;

      // True for the first hit after a reset or when the mouse has not moved: previous point
      // (10,5) and current (10,5) gives true, current (12,5) gives false.
      return prevHitInfo == null || prevHitInfo.MousePoint == hitInfo.MousePoint;
    }

    private void releaseContentsCache()
    {
      if (_contents == null)
        return;

      foreach (var contentInfo in _contents.Values)
        contentInfo.Dispose();

      _contents.Clear();
      _contents = null;
    }

    private void releaseTableControl()
    {
      if (_tableControl == null)
        return;

      // The control is removed from its parent's collection before disposal so that collection no
      // longer holds it.
      if (_tableControl.Parent != null)
      {
        _tableControl.Parent.Controls.Remove(_tableControl);
        _tableControl.Parent = null;
      }

      _tableControl.Dispose();
      _tableControl = null;
    }

    public void Dispose()
    {
      releaseContentsCache();
      releaseTableControl();
    }
  }
}
