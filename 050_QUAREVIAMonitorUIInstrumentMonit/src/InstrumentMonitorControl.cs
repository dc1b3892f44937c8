/*
 * Hosts a tree-list grid that shows a virtual table of rows and columns, and turns grid input into
 * monitor commands and events. Initialize wraps the virtual table in a data source; unless the
 * control is a preview, the AreDataSourceActivitiesEnabled setter then creates the tooltip and
 * context menu and hooks grid and table events, and clearing it undoes those steps in reverse
 * order. A right-click builds a context menu whose enabled commands depend on the area hit, the
 * row selection and whether the symbol is resolved. When the menu closes, the chosen command
 * either runs here or is raised through OnCommandExecutionRequested. The IGridData members expose
 * the visible grid as captions, coloured cells and a header summary for clipboard export. The
 * IArchiveSerializable members save and restore the grid layout behind a leading version byte.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.TreeList;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.Utility.Thermometer;
using QUAREVIA.Framework.UI.Utility.Clipboard;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.InstrumentMonitor.InstrumentMonitorGrid;
using QUAREVIA.Monitor.UI.InstrumentMonitor.Menu;
using QUAREVIA.Monitor.UI.InstrumentMonitor.ToolTip;
using QUAREVIA.Monitor.UI.InstrumentMonitor.Utility;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.ViewInfo;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor
{
public sealed class InstrumentMonitorControl : MonitorControlBase, IInstrumentMonitorControl, IArchiveSerializable, IGridData
{
    #region Constants

    /// <summary>
    /// Delay passed to the tooltip controller before it asks for tooltip content; the display
    /// duration is set to int.MaxValue, so a shown tooltip does not time out on its own.
    /// </summary>
    private const int TOOL_TIP_DELAY = 750;
    /// <summary>
    /// Text used in clipboard export for a cell whose state has no data, and in the header summary
    /// when the current price or net change is null.
    /// </summary>
    private const string DEFAULT_BUFFER_TEXT = "N/A";
    /// <summary>
    /// Minimum width and height, applied to MinimumSize in the constructor so the grid cannot be
    /// shrunk below this size.
    /// </summary>
    private const int MINIMUM_WIDTH = 250;
    private const int MINIMUM_HEIGHT = 130;
    /// <summary>
    /// Written as the first byte of every archive; Deserialize accepts this value and also 0.
    /// </summary>
    private const int SERIALIZATION_VERSION = 1;

    #endregion

    #region Fields

    /// <summary>
    /// Created by Initialize and replaced on each later call; null until then and again after
    /// releaseDataSource. Most handlers use it without a null check, so they run only while
    /// activities are enabled, which happens only after a data source exists.
    /// </summary>
    private InstrumentMonitorDataSource _dataSource;
    private InstrumentMonitorMenu _menu;
    /// <summary>
    /// Hit info captured when a context menu was shown; menu_Closed reads it to resolve the clicked
    /// command and then clears it in a finally block, so each value serves one menu only.
    /// </summary>
    private TreeListHitInfo _menuHitInfo;
    /// <summary>
    /// Hit info of the last mouse press. A right-click opens the menu only when the release point
    /// matches it, and a double-click takes its target from it; a selection change that does not
    /// come from mouse-down processing clears it.
    /// </summary>
    private TreeListHitInfo _mouseDownHitInfo;
    private ToolTipController _toolTipController;
    private SimpleToolTip _toolTip;
    private InstrumentMonitorToolTipBuilder _toolTipBuilder;
    /// <summary>
    /// Backing field for AreDataSourceActivitiesEnabled; starts false, which matches the grid being
    /// created disabled in InitializeComponent.
    /// </summary>
    private bool _areDataSourceActivitiesEnabled;

    /// <summary>
    /// Designer container; disposed in Dispose before the data source is released.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private InstrumentMonitorGrid.InstrumentMonitorGrid _instrumentMonitorGrid;

    #endregion

    #region Constructor

    /// <summary>
    /// Builds the designer layout, enforces the minimum size and applies grid and scroll-bar
    /// styles. No data source exists yet, so the grid stays disabled until Initialize enables
    /// activities.
    /// </summary>
    public InstrumentMonitorControl()
    {
        InitializeComponent();
        MinimumSize = new Size(MINIMUM_WIDTH, MINIMUM_HEIGHT);
            
        // Registers Ctrl+Shift+H as the shortcut for the instrument monitor settings command in
        // the shared shortcut cache; the context menu receives the same cache when it is created.
        ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.InstrumentMonitorSettings, Keys.H | Keys.Shift | Keys.Control);
        _instrumentMonitorGrid.AssignStyle(Style.GridStyle);
        applyButtonStyle();
    }

    /// <summary>
    /// Runs the public constructor first and then sets whether the grid uses its disabled-state
    /// painter.
    /// </summary>
    internal InstrumentMonitorControl(bool useDisabledStatePainter)
        : this()
    {
        _instrumentMonitorGrid.UseDisabledStatePainter = useDisabledStatePainter;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Asks the grid to recompute its layout so that style or appearance changes are drawn.
    /// </summary>
    public override void RefreshAppearance()
    {
        _instrumentMonitorGrid.LayoutChanged();
    }
		
    public override void SizeAllColumnsToFit()
    {
        _instrumentMonitorGrid.BestFitColumns();
    }

    /// <summary>
    /// Returns the contexts of the current selection, checked in this order. A selected column wins
    /// and yields that column's context. Otherwise exactly one selected node yields its row's
    /// context. In every other case the result is null: no data source, several nodes selected, or
    /// a node without a matching row. For example, with no column selected and three nodes selected
    /// the result is null, not three contexts.
    /// </summary>
    public override IEnumerable<IVisualParametersContext> GetSelectedContexts()
    {
        if (_dataSource == null)
        {
            return null;
        }

        IVirtualTableColumnUI selectedColumn = _dataSource.GetColumn(_instrumentMonitorGrid.SelectedColumn);
        if (selectedColumn != null)
        {
            return CollectionsUtil.AsEnumerable<IVisualParametersContext>(selectedColumn.Context);
        }

        int selectionCount = _instrumentMonitorGrid.Selection.Count;
        bool isOnlyRowSelected = selectionCount == 1;
        if (isOnlyRowSelected)
        {
            TreeListNode selectedNode = _instrumentMonitorGrid.SelectedNode;
            IVirtualTableRowUI selectedRow = _dataSource.GetRow(selectedNode);
            if (selectedRow != null)
            {
                return CollectionsUtil.AsEnumerable<IVisualParametersContext>(selectedRow.Context);
            }
        }

        return null;
    }

    /// <summary>
    /// Both argument checks run before the data source check, so a null or wrong-typed column fails
    /// even when no data source is set. Without a data source the call does nothing. Otherwise the
    /// grid column that matches the virtual column gets basic cell formatting from the column's
    /// context, using the price font sizing style and right alignment.
    /// </summary>
    public override void ApplyBasicFormattingToColumn(IVisualParametersContextProvider column)
    {
        QUAREVIAUtils.VerifyArgumentNotNull(column, "column");
        QUAREVIAUtils.VerifyArgument(column is IVirtualTableColumnUI, "Provided column is not IVirtualTableColumnUI.");

        if (_dataSource == null)
        {
            return;
        }

        var virtualTableColumn = (IVirtualTableColumnUI) column;
        VisualParametersUtils.ApplyBasicFormattingToColumnAppearance(_dataSource.GetColumn(virtualTableColumn).AppearanceCell, column.Context,
            Style.GridStyle.PriceFontSizingStyle, DevExpress.Utils.HorzAlignment.Far);
    }

    /// <summary>
    /// Releasing the previous data source first disables its activities and unsubscribes from its
    /// table, so calling Initialize again cleanly replaces it. Setting
    /// AreDataSourceActivitiesEnabled after the new data source exists matters, because enabling
    /// builds the tooltip builder and table subscriptions from _dataSource. In preview mode
    /// activities stay off and the grid stays disabled.
    /// </summary>
    public void Initialize(IVirtualTableUI virtualTable, bool isPreview)
    {
        QUAREVIAUtils.VerifyArgumentNotNull(virtualTable, "virtualTable");

        releaseDataSource();
        _dataSource = new InstrumentMonitorDataSource(virtualTable, _instrumentMonitorGrid);
        AreDataSourceActivitiesEnabled = !isPreview;
    }

    /// <summary>
    /// A column counts as visible when the grid has layout info for it and its bounds intersect the
    /// client area, so a partly scrolled-in column counts as visible and a column without column
    /// info does not.
    /// </summary>
    public bool IsColumnVisibleOnScreen(IVirtualTableColumnUI column)
    {
        TreeListColumn treeListColumn = _dataSource.GetColumn(column);
        ColumnInfo info = _instrumentMonitorGrid.ViewInfo.ColumnsInfo[treeListColumn];
        return info != null &&
               info.Bounds.IntersectsWith(_instrumentMonitorGrid.ViewInfo.ViewRects.Client);
    }

    /// <summary>
    /// A row counts as visible when the grid's view info holds row info for its node.
    /// </summary>
    public bool IsRowVisibleOnScreen(IVirtualTableRowUI row)
    {
        TreeListNode node = _dataSource.GetRow(row);
        return _instrumentMonitorGrid.ViewInfo.RowsInfo[node] != null;
    }

    #endregion

    #region Events
    /// <summary>
    /// Raised when a node's expanded state in the grid disagrees with its row's IsCollapsed flag;
    /// see instrumentMonitorGrid_CollapsedChanged.
    /// </summary>
    public event EventHandler<DataEventArgs<IVirtualTableRowUI>> CollapsedChanged;
    /// <summary>
    /// Raised for printable keys typed into the grid without Ctrl; see handleKeyPressEvent.
    /// </summary>
    public event EventHandler<DataEventArgs<char>> KeyPressed;

    public event EventHandler<DataEventArgs<IVirtualTableColumnUI>> FocusedColumnChanged;
    public event EventHandler<DataEventArgs<IVirtualTableColumnUI>> SelectedColumnChanged;

    /// <summary>
    /// Raised on a drop with the dragged rows and the target position worked out in getDragInfo;
    /// the rows are reported here rather than moved by this control.
    /// </summary>
    public event EventHandler<DataEventArgs<RowsDragDropInfo>> RowsDropped;

    #endregion

    #region Events handlers

    /// <summary>
    /// Shared handler for horizontal scrolling, changes to the top visible node, and columns or
    /// rows added to or removed from the virtual table; each of these can change which cells are on
    /// screen.
    /// </summary>
    private void instrumentMonitorGrid_CellsVisibilityChanged(object sender, EventArgs e)
    {
        OnCellsVisibilityChanged();
    }
        
    /// <summary>
    /// Lets the virtual table decide whether the drop is allowed and shows a move cursor only when
    /// it is; the same drag info is rebuilt on drop.
    /// </summary>
    private void instrumentMonitorGrid_DragOverExtended(object sender, DragDropExtendedEventArgs e)
    {
        RowsDragDropInfo dragInfo = getDragInfo(e);
        bool canMoveRows = _dataSource.VirtualTable.CanRowsBeMoved(dragInfo);
        e.DragEventArgs.Effect = canMoveRows ? DragDropEffects.Move : DragDropEffects.None;
    }

    /// <summary>
    /// The drop effect is reset to None before RowsDropped is raised, and the move itself is left
    /// to the event's subscribers.
    /// </summary>
    private void instrumentMonitorGrid_DragDropExtended(object sender, DragDropExtendedEventArgs e)
    {
        e.DragEventArgs.Effect = DragDropEffects.None;

        RowsDragDropInfo dragInfo = getDragInfo(e);
        EventsHelper.InvokeEventHandler(RowsDropped, this, new DataEventArgs<RowsDragDropInfo>(dragInfo));
    }

    /// <summary>
    /// An image index of -1 means no drag image is shown next to the dragged nodes.
    /// </summary>
    private static void instrumentMonitorGrid_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
    {
        e.ImageIndex = -1;
    }

    /// <summary>
    /// Takes the hit info the grid recorded for this press, so the click and double-click handlers
    /// see the press target and not the release point.
    /// </summary>
    private void instrumentMonitorGrid_MouseDown(object sender, MouseEventArgs e)
    {
        _mouseDownHitInfo = _instrumentMonitorGrid.MouseDownHitInfo;
    }

    /// <summary>
    /// The menu opens only when the right button is released over the same kind of area, node and
    /// column where it was pressed. For example, pressing on one cell and releasing on the next
    /// column shows no menu. A null press hit info also shows nothing.
    /// </summary>
    private void instrumentMonitorGrid_MouseClick(object sender, MouseEventArgs e)
    {
        bool isRightButtonClicked = e.Button == MouseButtons.Right;
        if (isRightButtonClicked)
        {
            TreeListHitInfo hitInfo = _instrumentMonitorGrid.CalcHitInfo(e.Location);
            if (_mouseDownHitInfo != null && hitInfo.HitInfoType == _mouseDownHitInfo.HitInfoType &&
                hitInfo.Node == _mouseDownHitInfo.Node && hitInfo.Column == _mouseDownHitInfo.Column)
            {
                popUpMenu(hitInfo);
            }
        }
    }

    /// <summary>
    /// Only double-clicks whose pressed area includes the Cell context flag start editing; headers
    /// and empty areas are ignored. The target comes from the mouse-down hit info, not from the
    /// double-click position.
    /// </summary>
    private void instrumentMonitorGrid_DoubleClick(object sender, EventArgs e)
    {
        ViewAreaInfo viewAreaInfo = ViewAreaInfoProvider.GetViewAreaInfo(_mouseDownHitInfo, _dataSource);
        bool isExpectedClick = (viewAreaInfo.Context & MonitorContext.Cell) == MonitorContext.Cell;
        if (isExpectedClick)
        {
            OnCommandExecutionRequested(new MonitorCommandEventArgs(MonitorCommand.EditingStart, viewAreaInfo.GetContextInfo()));
        }
    }

    /// <summary>
    /// The command is read after the menu closes, and only when an item was actually clicked. The
    /// finally block clears the stored hit info even if handling throws, so a stale hit never leaks
    /// into the next menu.
    /// </summary>
    private void menu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
        try
        {
            if (_menu.LastClickedItemCommand != MonitorCommand.None)
            {
                processMenuItemClick();
            }
        }
        finally
        {
            _menuHitInfo = null;
        }
    }
		
    /// <summary>
    /// Marking the key handled stops the grid from processing characters that were passed on
    /// through KeyPressed.
    /// </summary>
    private void instrumentMonitorGrid_KeyPress(object sender, KeyPressEventArgs e)
    {
        e.Handled = handleKeyPressEvent(e.KeyChar);
    }

    /// <summary>
    /// Accepts letters, digits, punctuation, symbols and space, and only when Ctrl is not held. For
    /// example, 'a' or '+' raises KeyPressed and returns true, while Ctrl with a letter returns
    /// false and leaves the key to the grid.
    /// </summary>
    private bool handleKeyPressEvent(char key)
    {
        bool isAlphabetic = char.IsLetterOrDigit(key) || char.IsPunctuation(key) || char.IsSymbol(key) || key == (char) Keys.Space;
        bool isCtrlPressed = (ModifierKeys & Keys.Control) == Keys.Control;
        bool toHandle = isAlphabetic && !isCtrlPressed;
        if (toHandle)
        {
            EventsHelper.InvokeEventHandler(KeyPressed, this, new DataEventArgs<char>(key));
        }

        return toHandle;
    }

    /// <summary>
    /// Wired to both AfterExpand and AfterCollapse. The event is raised only when the node's
    /// Expanded value equals the row's IsCollapsed value, that is, when the grid and the row model
    /// disagree. For example, a node that was just expanded while its row still reports collapsed
    /// raises the event; a node whose state already matches the row raises nothing. Cell visibility
    /// is refreshed in the same case.
    /// </summary>
    private void instrumentMonitorGrid_CollapsedChanged(object sender, NodeEventArgs e)
    {
        IVirtualTableRowUI row = _dataSource.GetRow(e.Node);
        if (row != null && e.Node.Expanded == row.IsCollapsed)
        {
            EventsHelper.SafeInvoke(CollapsedChanged, this, new DataEventArgs<IVirtualTableRowUI>(row));
            OnCellsVisibilityChanged();
        }
    }

    /// <summary>
    /// Forwards the cursor position to the tooltip builder when one exists; it exists only while
    /// activities are enabled.
    /// </summary>
    private void instrumentMonitorGrid_MouseMove(object sender, MouseEventArgs e)
    {
        if (_toolTipBuilder != null)
        {
            _toolTipBuilder.MonitorCursor(e.Location);
        }
    }

    /// <summary>
    /// Reports the layout change to the base class and restarts cursor monitoring, so a tooltip is
    /// not built from geometry computed before the layout changed.
    /// </summary>
    private void instrumentMonitorGrid_LayoutUpdated(object sender, EventArgs e)
    {
        OnLayoutModified();
        if (_toolTipBuilder != null)
        {
            _toolTipBuilder.ResetCursorMonitoring();
        }
    }

    /// <summary>
    /// Converts the grid column into its virtual-table column before raising the event.
    /// </summary>
    private void instrumentMonitorGrid_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
    {
        IVirtualTableColumnUI virtualTableColumn = _dataSource.GetColumn(e.Column);
        EventsHelper.InvokeEventHandler(FocusedColumnChanged, this, new DataEventArgs<IVirtualTableColumnUI>(virtualTableColumn));
    }

    /// <summary>
    /// Uses the new value of the change, converted the same way as for the focused column.
    /// </summary>
    private void instrumentMonitorGrid_SelectedColumnChanged(object sender,
        DataChangedEventArgs<TreeListColumn> e)
    {
        IVirtualTableColumnUI virtualTableColumn = _dataSource.GetColumn(e.NewValue);
        EventsHelper.InvokeEventHandler(SelectedColumnChanged, this, new DataEventArgs<IVirtualTableColumnUI>(virtualTableColumn));
    }

    /// <summary>
    /// Selection changes that do not come from a mouse press, such as keyboard navigation, clear
    /// the stored press hit info so a later double-click or right-click does not act on an old
    /// target.
    /// </summary>
    private void instrumentMonitorGrid_SelectedContextChanged(object sender, EventArgs e)
    {
        if (!_instrumentMonitorGrid.IsMouseDownProcessing)
        {
            _mouseDownHitInfo = null;
        }

        OnSelectedContextChanged();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// The order matters: the tooltip builder and menu must exist before grid events that use them
    /// are hooked, and the grid is enabled last so no input arrives before the handlers are ready.
    /// </summary>
    private void enableDataSourceActivities()
    {
        initializeToolTip();
        initializeMenu();
        subscribeToDataSource();
        subscribeToInstrumentMonitorGrid();
        _instrumentMonitorGrid.Enabled = true;
    }

    /// <summary>
    /// Reverse of enableDataSourceActivities: the grid is disabled and unhooked first, then table
    /// events are unhooked, and only then are the menu and tooltip disposed, so no handler runs
    /// against a released object.
    /// </summary>
    private void disableDataSourceActivities()
    {
        _instrumentMonitorGrid.Enabled = false;
        unsubscribeFromInstrumentMonitorGrid();
        unsubscribeFromDataSource();
        releaseMenu();
        releaseToolTip();
    }

    /// <summary>
    /// Creates the tooltip window and a controller bound to the grid, starts the controller, and
    /// then creates the builder that fills content from the data source with the current tooltip
    /// style.
    /// </summary>
    private void initializeToolTip()
    {
        _toolTip = new SimpleToolTip { Padding = new Padding(6, 2, 8, 4) };
        _toolTipController = new ToolTipController(_instrumentMonitorGrid, _toolTip)
        {
            IsToolTipTextUpdated = true,
            Duration = int.MaxValue,
            Delay = TOOL_TIP_DELAY
        };
            
        subscribeToToolTipController();
        _toolTipBuilder = new InstrumentMonitorToolTipBuilder(_dataSource, Style.ToolTipStyle);
    }

    /// <summary>
    /// Handlers are attached before Start so the first content request has a subscriber;
    /// unsubscribeFromToolTipController stops first for the same reason in reverse.
    /// </summary>
    private void subscribeToToolTipController()
    {
        _toolTipController.ContentRequested += toolTipController_ContentRequested;
        _toolTipController.Start();
    }

    private void unsubscribeFromToolTipController()
    {
        _toolTipController.Stop();
        _toolTipController.ContentRequested -= toolTipController_ContentRequested;
    }

    /// <summary>
    /// Cancels the tooltip when no builder exists or when the builder produces no content for the
    /// hit under the cursor.
    /// </summary>
    private void toolTipController_ContentRequested(object sender, ContentRequestedEventArgs e)
    {
        if (_toolTipBuilder == null)
        {
            e.Cancel = true;
            return;
        }

        TreeListHitInfo hitInfo = _instrumentMonitorGrid.CalcHitInfo(e.CursorPosition);
        e.Cancel = !_toolTipBuilder.BuildContent(hitInfo, e.Content);
    }

    /// <summary>
    /// Each piece is checked on its own, so a partly initialized tooltip is still released; the
    /// controller is stopped and unhooked before it is disposed.
    /// </summary>
    private void releaseToolTip()
    {
        if (_toolTipController != null)
        {
            unsubscribeFromToolTipController();
            _toolTipController.Dispose();
            _toolTipController = null;
        }

        if (_toolTip != null)
        {
            _toolTip.Dispose();
            _toolTip = null;
        }

        if (_toolTipBuilder != null)
        {
            _toolTipBuilder.Dispose();
            _toolTipBuilder = null;
        }
    }

    /// <summary>
    /// The menu is built with the same shortcut cache that holds the shortcuts assigned in the
    /// constructor.
    /// </summary>
    private void initializeMenu()
    {
        _menu = new InstrumentMonitorMenu(ShortcutKeysCache);
        subscribeToInstrumentMonitorMenu();
    }

    /// <summary>
    /// Returns early when no menu exists, so repeated calls are harmless.
    /// </summary>
    private void releaseMenu()
    {
        if (_menu == null)
        {
            return;
        }

        unsubscribeFromInstrumentMonitorMenu();
        _menu.Dispose();
        _menu = null;
    }

    /// <summary>
    /// Required to unsubscribe automatically.
    /// </summary>
    private void releaseDataSource()
    {
        if (_dataSource == null)
        {
            return;
        }

        // Disabling activities first unhooks from the virtual table while _dataSource is still
        // set, since the unsubscribe code reads it.
        AreDataSourceActivitiesEnabled = false;
        _dataSource.Dispose();
        _dataSource = null;
    }

    /// <summary>
    /// Every subscription here has a matching removal in unsubscribeFromInstrumentMonitorGrid; a
    /// handler added in one place must be removed in the other, or it would fire again after the
    /// data source is released or be added twice on re-enable.
    /// </summary>
    private void subscribeToInstrumentMonitorGrid()
    {
        _instrumentMonitorGrid.AfterCollapse += instrumentMonitorGrid_CollapsedChanged;
        _instrumentMonitorGrid.AfterExpand += instrumentMonitorGrid_CollapsedChanged;

        _instrumentMonitorGrid.KeyPress += instrumentMonitorGrid_KeyPress;

        _instrumentMonitorGrid.MouseClick += instrumentMonitorGrid_MouseClick;
        _instrumentMonitorGrid.DoubleClick += instrumentMonitorGrid_DoubleClick;
        _instrumentMonitorGrid.MouseDown += instrumentMonitorGrid_MouseDown;

        _instrumentMonitorGrid.MouseMove += instrumentMonitorGrid_MouseMove;

        _instrumentMonitorGrid.LayoutUpdated += instrumentMonitorGrid_LayoutUpdated;
        _instrumentMonitorGrid.FocusedColumnChanged += instrumentMonitorGrid_FocusedColumnChanged;
        _instrumentMonitorGrid.SelectedColumnChanged += instrumentMonitorGrid_SelectedColumnChanged;

        _instrumentMonitorGrid.CalcNodeDragImageIndex += instrumentMonitorGrid_CalcNodeDragImageIndex;
        _instrumentMonitorGrid.DragOverExtended += instrumentMonitorGrid_DragOverExtended;
        _instrumentMonitorGrid.DragDropExtended += instrumentMonitorGrid_DragDropExtended;

        _instrumentMonitorGrid.SelectedContextChanged += instrumentMonitorGrid_SelectedContextChanged;

        _instrumentMonitorGrid.LeftCoordChanged += instrumentMonitorGrid_CellsVisibilityChanged;
        _instrumentMonitorGrid.TopVisibleNodeIndexChanged += instrumentMonitorGrid_CellsVisibilityChanged;
    }

    private void unsubscribeFromInstrumentMonitorGrid()
    {
        _instrumentMonitorGrid.AfterCollapse -= instrumentMonitorGrid_CollapsedChanged;
        _instrumentMonitorGrid.AfterExpand -= instrumentMonitorGrid_CollapsedChanged;

        _instrumentMonitorGrid.KeyPress -= instrumentMonitorGrid_KeyPress;

        _instrumentMonitorGrid.MouseClick -= instrumentMonitorGrid_MouseClick;
        _instrumentMonitorGrid.DoubleClick -= instrumentMonitorGrid_DoubleClick;
        _instrumentMonitorGrid.MouseDown -= instrumentMonitorGrid_MouseDown;

        _instrumentMonitorGrid.MouseMove -= instrumentMonitorGrid_MouseMove;

        _instrumentMonitorGrid.LayoutUpdated -= instrumentMonitorGrid_LayoutUpdated;
        _instrumentMonitorGrid.FocusedColumnChanged -= instrumentMonitorGrid_FocusedColumnChanged;
        _instrumentMonitorGrid.SelectedColumnChanged -= instrumentMonitorGrid_SelectedColumnChanged;

        _instrumentMonitorGrid.CalcNodeDragImageIndex -= instrumentMonitorGrid_CalcNodeDragImageIndex;
        _instrumentMonitorGrid.DragOverExtended -= instrumentMonitorGrid_DragOverExtended;
        _instrumentMonitorGrid.DragDropExtended -= instrumentMonitorGrid_DragDropExtended;

        _instrumentMonitorGrid.SelectedContextChanged -= instrumentMonitorGrid_SelectedContextChanged;

        _instrumentMonitorGrid.LeftCoordChanged -= instrumentMonitorGrid_CellsVisibilityChanged;
        _instrumentMonitorGrid.TopVisibleNodeIndexChanged -= instrumentMonitorGrid_CellsVisibilityChanged;
    }

    /// <summary>
    /// Adding or removing columns or rows in the virtual table also changes which cells are on
    /// screen, so these events feed the same visibility handler as scrolling.
    /// </summary>
    private void subscribeToDataSource()
    {
        _dataSource.VirtualTable.ColumnAdded += instrumentMonitorGrid_CellsVisibilityChanged;
        _dataSource.VirtualTable.ColumnRemoved += instrumentMonitorGrid_CellsVisibilityChanged;
        _dataSource.VirtualTable.RowAdded += instrumentMonitorGrid_CellsVisibilityChanged;
        _dataSource.VirtualTable.RowRemoved += instrumentMonitorGrid_CellsVisibilityChanged;
    }

    private void unsubscribeFromDataSource()
    {
        _dataSource.VirtualTable.ColumnAdded -= instrumentMonitorGrid_CellsVisibilityChanged;
        _dataSource.VirtualTable.ColumnRemoved -= instrumentMonitorGrid_CellsVisibilityChanged;
        _dataSource.VirtualTable.RowAdded -= instrumentMonitorGrid_CellsVisibilityChanged;
        _dataSource.VirtualTable.RowRemoved -= instrumentMonitorGrid_CellsVisibilityChanged;
    }

    private void subscribeToInstrumentMonitorMenu()
    {
        _menu.Closed += menu_Closed;
    }

    private void unsubscribeFromInstrumentMonitorMenu()
    {
        _menu.Closed -= menu_Closed;
    }

    /// <summary>
    /// Maps the hit area to one of four menu builders. Any other area returns early, so no menu is
    /// shown and no hit info is stored. After customization EditingRemove is enabled on every shown
    /// menu, and the hit info is kept so menu_Closed can resolve the clicked command.
    /// </summary>
    private void popUpMenu(TreeListHitInfo hitInfo)
    {
        ViewAreaInfo viewAreaInfo = ViewAreaInfoProvider.GetViewAreaInfo(hitInfo, _dataSource);
        MonitorContext context = viewAreaInfo.Context;
        switch (context)
        {
            case MonitorContext.HeadersIntersection:
            case MonitorContext.ChartHeader:
                customizeHeadersIntersectionMenu(viewAreaInfo);
                break;
            case MonitorContext.ColumnHeader:
            case MonitorContext.ColumnHeaderIntersection:
                customizeColumnMenu(viewAreaInfo);
                break;
            case MonitorContext.RowHeaderIndicator:
            case MonitorContext.RowHeaderCondition:
                customizeRowMenu(viewAreaInfo);
                break;
            case MonitorContext.CellWithPeriodicOutput:
            case MonitorContext.CellWithCondition:
                customizeCellMenu(viewAreaInfo);
                break;
            default:
                return;
        }

        _menu.EnableCommands(MonitorCommand.EditingRemove);
        _menu.Show(_instrumentMonitorGrid, hitInfo.MousePoint);
        _menuHitInfo = hitInfo;
    }

    /// <summary>
    /// Starts from the disabled column-header menu and fills in the table's display symbol.
    /// Settings and study-add need a resolved symbol, and study-add also needs a column under the
    /// cursor. Over a column, PriceAlertModify is hidden and PriceAlertRemove is enabled. Outside a
    /// column the study-name text is cleared, PriceAlertRemove is hidden, and PriceAlertModify is
    /// enabled only for a resolved symbol whose table has price-alert enablements.
    /// </summary>
    private void customizeColumnMenu(ViewAreaInfo viewAreaInfo)
    {
        _menu.SetUpDisabledMenu(MonitorContext.ColumnHeader);
        _menu.SetItemTextArgument(MetadataProperties.SymbolDisplaySymbol, viewAreaInfo.Table.SymbolSpecification.DisplaySymbol);

        if (isSymbolResolved(viewAreaInfo))
        {
            _menu.EnableCommands(MonitorCommand.InstrumentMonitorSettings);

            if (viewAreaInfo.HasColumnInfo)
            {
                _menu.EnableCommands(MonitorCommand.ColumnStudyAdd);
            }
        }

        _menu.EnableCommands(MonitorCommand.ColumnResize, MonitorCommand.ColumnResizeReset, MonitorCommand.ColumnDetailsShow,
            MonitorCommand.IndicatorGroupByNone, MonitorCommand.ColumnRemoveAll);

        if (viewAreaInfo.HasColumnInfo)
        {
            _menu.SetItemTextArgument(MetadataProperties.ColumnBaseStudyName, viewAreaInfo.Column.Metadata[MetadataProperties.ColumnBaseStudyName]);
            _menu.EnableCommands(MonitorCommand.ColumnBestFit, MonitorCommand.ChartAdd, MonitorCommand.ChartRemove, MonitorCommand.ColumnConditionAdd);

            _menu.HideCommands(MonitorCommand.PriceAlertModify);
            _menu.EnableCommands(MonitorCommand.PriceAlertRemove);
            if (isSymbolResolved(viewAreaInfo))
            {
                if (viewAreaInfo.Table.HasPriceAlertEnablements)
                {
                    _menu.EnableCommands(MonitorCommand.PriceAlertSetOutputs);
                }

                // The boolean selects the alert kind: true checks outputs and false checks
                // conditions, matching the output and condition removal commands it enables.
                if (viewAreaInfo.Table.ContainsIndicatorForAlert(viewAreaInfo.Column, true))
                {
                    _menu.EnableCommands(MonitorCommand.RemoveIndicatorAlertOutputs);
                }

                if (viewAreaInfo.Table.ContainsIndicatorForAlert(viewAreaInfo.Column, false))
                {
                    _menu.EnableCommands(MonitorCommand.RemoveIndicatorAlertConditions);
                }
            }
        }
        else
        {
            _menu.SetItemTextArgument(MetadataProperties.ColumnBaseStudyName, string.Empty);
            _menu.HideCommands(MonitorCommand.PriceAlertRemove);

            if (viewAreaInfo.Table.HasPriceAlertEnablements && isSymbolResolved(viewAreaInfo))
            {
                _menu.EnableCommands(MonitorCommand.PriceAlertModify);
            }
        }
    }

    /// <summary>
    /// Without table info the fallback is the disabled chart-header menu with an error logged.
    /// Otherwise the headers-intersection menu gets the display symbol, and settings and
    /// price-alert modify require a resolved symbol.
    /// </summary>
    private void customizeHeadersIntersectionMenu(ViewAreaInfo viewAreaInfo)
    {
        if (!viewAreaInfo.HasTableInfo)
        {
            Log.Error("[InstrumentMonitorControl.customizeHeadersIntersectionMenu] Not expected context data!");
            _menu.SetUpDisabledMenu(MonitorContext.ChartHeader);
            return;
        }

        _menu.SetUpDisabledMenu(MonitorContext.HeadersIntersection);
        _menu.SetItemTextArgument(MetadataProperties.SymbolDisplaySymbol, viewAreaInfo.Table.SymbolSpecification.DisplaySymbol);

        if (isSymbolResolved(viewAreaInfo))
        {
            _menu.EnableCommands(MonitorCommand.InstrumentMonitorSettings);
        }

        _menu.EnableCommands(MonitorCommand.ColumnDetailsShow, MonitorCommand.IndicatorGroupByNone,
            MonitorCommand.ColumnRemoveAll, MonitorCommand.CopyAll);

        if (viewAreaInfo.Table.CanStudiesBeModified)
        {
            _menu.EnableCommands(MonitorCommand.StudiesModify, MonitorCommand.ConditionRowModify);
        }

        if (viewAreaInfo.Table.HasPriceAlertEnablements && isSymbolResolved(viewAreaInfo))
        {
            _menu.EnableCommands(MonitorCommand.PriceAlertModify);
        }
    }

    /// <summary>
    /// Condition rows take their name from the condition full-row name and output rows from the
    /// output full-row name. Either value goes into the ConditionFullRowName text argument,
    /// together with the full symbol and the column's base study name.
    /// </summary>
    private void customizeCellMenu(ViewAreaInfo viewAreaInfo)
    {
        if (!viewAreaInfo.HasCellInfo)
        {
            Log.Error("[InstrumentMonitorControl.customizeCellMenu] Not expected context data!");
            _menu.SetUpDisabledMenu(MonitorContext.ChartHeader);
            return;
        }

        bool isCondition = viewAreaInfo.Row.IsCondition;
        MetadataProperties rowMetadataProperty = isCondition ? MetadataProperties.ConditionFullRowName : MetadataProperties.OutputFullRowName;
        string rowName = viewAreaInfo.Row.Metadata[rowMetadataProperty];
        _menu.SetItemTextArguments(new Dictionary<MetadataProperties, string>
        {
            {MetadataProperties.ConditionFullRowName, rowName},
            {MetadataProperties.SymbolFullSymbol, viewAreaInfo.Row.Metadata[MetadataProperties.SymbolFullSymbol]},
            {MetadataProperties.ColumnBaseStudyName, viewAreaInfo.Column.Metadata[MetadataProperties.ColumnBaseStudyName]}
        });

        MonitorContext menuType = isCondition ? MonitorContext.CellWithCondition : MonitorContext.CellWithPeriodicOutput;
        _menu.SetUpDisabledMenu(menuType);

        IVirtualTableCellUI cellInfo = viewAreaInfo.GetCellInfo();
        bool isStudyCompatibleWithCellColumn = viewAreaInfo.Table.CheckCellStudyCompatibility(cellInfo);

        if (isSymbolResolved(viewAreaInfo))
        {
            if (viewAreaInfo.Table.ContainsIndicatorForAlert(cellInfo, false))
            {
                _menu.EnableCommands(MonitorCommand.RemoveIndicatorAlertCondition);
            }

            if (viewAreaInfo.Table.ContainsIndicatorForAlert(cellInfo, true))
            {
                _menu.EnableCommands(MonitorCommand.RemoveIndicatorAlertOutput);
            }
        }
        // Output rows can always have a study restored; condition rows only when the view area
        // allows a condition on this cell.
        bool isStudyAddable = true;
        if (isCondition)
        {
            isStudyAddable = viewAreaInfo.CanConditionBeAddedOnCell();
        }

        // Editing and colour commands need a cell that is present, not empty, and compatible with
        // its column's study; colour reset also needs the row to have colours. Restore needs
        // compatibility and addability, so an empty but compatible cell can still be restored.
        if (cellInfo != null && !cellInfo.IsEmpty && isStudyCompatibleWithCellColumn)
        {
            if (viewAreaInfo.Row.HasColors)
            {
                _menu.EnableCommands(MonitorCommand.IndicatorColorsBack);
            }

            _menu.EnableCommands(MonitorCommand.EditingInit);
            _menu.EnableCommands(MonitorCommand.IndicatorColorsChange);
        }
        if (isStudyAddable && isStudyCompatibleWithCellColumn)
        {
            _menu.EnableCommands(MonitorCommand.EditingRestore);
        }
    }

    /// <summary>
    /// Without any recognizable selected row header the disabled chart-header menu is shown. A
    /// multiple selection goes to the multi-row builders; otherwise the first entry, which is the
    /// focused row when it is known, gets the single-row menu.
    /// </summary>
    private void customizeRowMenu(ViewAreaInfo viewAreaInfo)
    {
        List<ViewAreaInfo> selectedRowsInfo = getSelectedRowsInfo();
        MonitorContext selectionType = getRowSelectionType(selectedRowsInfo);
        if (selectionType == MonitorContext.None)
        {
            Log.Error($"[InstrumentMonitorControl.customizeRowMenu]: Not expected " +
                      $"type of rows selection {selectionType}!");
            _menu.SetUpDisabledMenu(MonitorContext.ChartHeader);
            return;
        }

        if (MonitorContextInfo.IsMultipleContext(selectionType))
        {
            customizeMultipleRowMenu(selectionType, selectedRowsInfo, viewAreaInfo);
        }
        else
        {
            customizeSingleRowMenu(selectedRowsInfo[0]);
        }
    }

    /// <summary>
    /// Each recognized selection type first sets up its own menu and then receives the shared
    /// commands. An unexpected type logs an error and falls back to the disabled chart-header menu
    /// without those commands. The row-name argument is cleared because no single row name applies.
    /// </summary>
    private void customizeMultipleRowMenu(MonitorContext selectionType,
        IEnumerable<ViewAreaInfo> selectedRowsInfo, ViewAreaInfo viewAreaInfo)
    {
        switch (selectionType)
        {
            case MonitorContext.SelectedMultipleOutput:
                customizeMultipleOutputRowMenu(selectedRowsInfo, viewAreaInfo);
                break;
            case MonitorContext.SelectedMultipleCondition:
                customizeMultipleConditionRowMenu(selectedRowsInfo, viewAreaInfo);
                break;
            case MonitorContext.SelectedMultipleIndicator:
                customizeMultipleIndicatorRowMenu(selectedRowsInfo, viewAreaInfo);
                break;
            default:
                Log.Error($"[InstrumentMonitorControl.customizeMultipleRowMenu]: Not expected " +
                          $"type of rows selection {selectionType}!");
                _menu.SetUpDisabledMenu(MonitorContext.ChartHeader);
                return;
        }

        _menu.EnableCommands(MonitorCommand.ConditionRowModify, MonitorCommand.IndicatorGroupByNone,
            MonitorCommand.StudyDelete);

        _menu.SetItemTextArgument(MetadataProperties.ConditionFullRowName, string.Empty);
    }

    private void customizeMultipleOutputRowMenu(IEnumerable<ViewAreaInfo> selectedRowsInfo, ViewAreaInfo viewAreaInfo)
    {
        _menu.SetUpDisabledMenu(MonitorContext.SelectedMultipleOutput);

        enableAddStudyOrConditionAlertsMenuItem(selectedRowsInfo, viewAreaInfo, true);
        _menu.SetItemTextArgument(MetadataProperties.RowChildrenNamesList, "Studies");
    }

    private void customizeMultipleConditionRowMenu(IEnumerable<ViewAreaInfo> selectedRowsInfo, ViewAreaInfo viewAreaInfo)
    {
        _menu.SetUpDisabledMenu(MonitorContext.SelectedMultipleCondition);

        enableAddStudyOrConditionAlertsMenuItem(selectedRowsInfo, viewAreaInfo, false);
        _menu.SetItemTextArgument(MetadataProperties.RowChildrenNamesList, "Conditions");
    }

    /// <summary>
    /// A mixed selection of outputs and conditions may offer both alert-removal commands, each
    /// enabled when at least one selected row has that kind of alert indicator.
    /// </summary>
    private void customizeMultipleIndicatorRowMenu(IEnumerable<ViewAreaInfo> selectedRowsInfo, ViewAreaInfo viewAreaInfo)
    {
        _menu.SetUpDisabledMenu(MonitorContext.SelectedMultipleIndicator);

        _menu.EnableCommands(MonitorCommand.PriceAlertRemove);
        enableAddStudyOrConditionAlertsMenuItem(selectedRowsInfo, viewAreaInfo, true);
        enableAddStudyOrConditionAlertsMenuItem(selectedRowsInfo, viewAreaInfo, false);

        _menu.SetItemTextArgument(MetadataProperties.RowChildrenNamesList, string.Empty);
    }

    /// <summary>
    /// A symbol counts as resolved only when table info is present and its resolve state is
    /// Resolved; no table info means not resolved.
    /// </summary>
    private static bool isSymbolResolved(ViewAreaInfo viewAreaInfo)
    {
        return viewAreaInfo.HasTableInfo && viewAreaInfo.Table.SymbolSpecification.ResolveState == ResolveState.Resolved;
    }

    /// <summary>
    /// Does nothing for an unresolved symbol. Otherwise it scans the selected rows and enables the
    /// removal command for output alerts or for condition alerts, depending on toCheckOutputs, as
    /// soon as one row has such an alert indicator; the loop then stops.
    /// </summary>
    private void enableAddStudyOrConditionAlertsMenuItem(IEnumerable<ViewAreaInfo> selectedRowsInfo, 
        ViewAreaInfo viewAreaInfo, bool toCheckOutputs)
    {
        if (!isSymbolResolved(viewAreaInfo))
        {
            return;
        }

        foreach (ViewAreaInfo rowViewAreaInfo in selectedRowsInfo)
        {
            if (rowViewAreaInfo.Table.ContainsIndicatorForAlert(rowViewAreaInfo.Row, toCheckOutputs))
            {
                _menu.EnableCommands(toCheckOutputs ?
                    MonitorCommand.RemoveIndicatorAlertOutputs : MonitorCommand.RemoveIndicatorAlertConditions);
                break;
            }
        }
    }

    /// <summary>
    /// Builds the rows a row-header command applies to, with the focused row first when it resolves
    /// to a known row header. When the focused node is a collapsed top-level node, its selected
    /// children are set aside and appended only if some other row is also selected. For example,
    /// with collapsed root R focused, children C1 and C2 selected and an unrelated row X selected,
    /// the result is [R, X, C1, C2]. With only R, C1 and C2 selected it is just [R].
    /// </summary>
    private List<ViewAreaInfo> getSelectedRowsInfo()
    {
        var result = new List<ViewAreaInfo>();
        var indicatorsGroupedByTable = new List<ViewAreaInfo>();

        TreeListNode focusedNode = _instrumentMonitorGrid.SelectedNode;
        bool isIndicatorsGroupedByTable = focusedNode != null && focusedNode.ParentNode == null && !focusedNode.Expanded;
        foreach (TreeListNode node in _instrumentMonitorGrid.Selection)
        {
            if (node != focusedNode)
            {
                ViewAreaInfo rowInfo = ViewAreaInfoProvider.GetIndicatorHeaderInfo(node, _dataSource);
                if (!rowInfo.IsUnknown)
                {
                    bool shouldEnableRemoveButton = isIndicatorsGroupedByTable && node.ParentNode == focusedNode;
                    if (shouldEnableRemoveButton)
                    {
                        indicatorsGroupedByTable.Add(rowInfo);
                    }
                    else
                    {
                        result.Add(rowInfo);
                    }
                }
            }
        }

        if (result.Count > 0)
        {
            result.AddRange(indicatorsGroupedByTable);
        }

        ViewAreaInfo viewAreaInfo = ViewAreaInfoProvider.GetIndicatorHeaderInfo(focusedNode, _dataSource);
        if (!viewAreaInfo.IsUnknown)
        {
            result.Insert(0, viewAreaInfo);
        }

        return result;
    }

    /// <summary>
    /// Combines flags over the selected rows: SelectedSingle always, SelectedMultiple for more than
    /// one row, and SelectedCondition or SelectedOutput for each row's kind. An empty list gives
    /// None. For example, two condition rows give SelectedSingle, SelectedMultiple and
    /// SelectedCondition together. The loop stops once the value equals SelectedMultipleIndicator.
    /// </summary>
    private static MonitorContext getRowSelectionType(ICollection<ViewAreaInfo> selectedRowsInfo)
    {
        if (selectedRowsInfo.Count == 0)
        {
            return MonitorContext.None;
        }

        MonitorContext result = MonitorContext.SelectedSingle;
        if (selectedRowsInfo.Count > 1)
        {
            result |= MonitorContext.SelectedMultiple;
        }

        foreach (ViewAreaInfo viewAreaInfo in selectedRowsInfo)
        {
            if (viewAreaInfo.Row.IsCondition)
            {
                result |= MonitorContext.SelectedCondition;
            }
            else
            {
                result |= MonitorContext.SelectedOutput;
            }

            if (result == (MonitorContext.SelectedMultipleIndicator))
            {
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Without row info it falls back to the disabled chart-header menu with an error logged.
    /// Otherwise the condition or output builder runs first, and only then do shared row metadata,
    /// study delete and the optional colour reset apply, so these are added on top of the
    /// type-specific menu.
    /// </summary>
    private void customizeSingleRowMenu(ViewAreaInfo viewAreaInfo)
    {
        if (!viewAreaInfo.HasRowInfo)
        {
            Log.Error("[InstrumentMonitorControl.customizeRowMenu] Not expected context data!");
            _menu.SetUpDisabledMenu(MonitorContext.ChartHeader);
            return;
        }

        if (viewAreaInfo.Row.IsCondition)
        {
            customizeConditionRowMenu(viewAreaInfo);
        }
        else
        {
            customizeOutputRowMenu(viewAreaInfo);
        }

        _menu.SetItemTextArguments(viewAreaInfo.Row.Metadata);
        _menu.EnableCommands(MonitorCommand.StudyDelete);
        if (viewAreaInfo.Row.HasColors)
        {
            _menu.EnableCommands(MonitorCommand.IndicatorColorsBack);
        }
    }

    /// <summary>
    /// Group-by-table is always enabled for output rows. Condition add, study add and study
    /// settings each depend on their own view-area check. The output-alert removal also needs a
    /// resolved symbol, and it sets the full-symbol text argument for its menu item.
    /// </summary>
    private void customizeOutputRowMenu(ViewAreaInfo viewAreaInfo)
    {
        _menu.SetUpDisabledMenu(MonitorContext.RowHeaderIndicator);

        _menu.EnableCommands(MonitorCommand.IndicatorGroupByTable);
        if (viewAreaInfo.CanConditionBeAddedOnRow())
        {
            _menu.EnableCommands(MonitorCommand.ConditionAdd);
        }

        if (viewAreaInfo.CanStudyBeAddedOnRow())
        {
            _menu.EnableCommands(MonitorCommand.StudyAdd);
        }

        if (isSymbolResolved(viewAreaInfo) && viewAreaInfo.Table.ContainsIndicatorForAlert(viewAreaInfo.Row, true))
        {
            _menu.SetItemTextArgument(MetadataProperties.SymbolFullSymbol,
                viewAreaInfo.Row.Metadata[MetadataProperties.SymbolFullSymbol]);
            _menu.EnableCommands(MonitorCommand.RemoveIndicatorAlertOutput);
        }

        if (viewAreaInfo.IsCustomObject())
        {
            _menu.EnableCommands(MonitorCommand.StudySettingsShow);
        }
    }

    /// <summary>
    /// A root condition row hides condition add and offers ungrouping. A child row hides ungrouping
    /// and may offer condition add. Condition-alert removal needs a resolved symbol and a condition
    /// alert indicator on the row.
    /// </summary>
    private void customizeConditionRowMenu(ViewAreaInfo viewAreaInfo)
    {
        _menu.SetUpDisabledMenu(MonitorContext.RowHeaderCondition);

        _menu.EnableCommands(MonitorCommand.IndicatorColorsChange);
        _menu.EnableCommands(MonitorCommand.IndicatorColorsBack);
        if (viewAreaInfo.Row.IsRoot)
        {
            _menu.HideCommands(MonitorCommand.ConditionAdd);
            _menu.EnableCommands(MonitorCommand.IndicatorGroupByNone);
        }
        else
        {
            _menu.HideCommands(MonitorCommand.IndicatorGroupByNone);

            if (viewAreaInfo.CanConditionBeAddedOnRow())
            {
                _menu.EnableCommands(MonitorCommand.ConditionAdd);
            }
        }

        if (isSymbolResolved(viewAreaInfo) && viewAreaInfo.Table.ContainsIndicatorForAlert(viewAreaInfo.Row, false))
        {
            _menu.SetItemTextArgument(MetadataProperties.SymbolFullSymbol,
                viewAreaInfo.Row.Metadata[MetadataProperties.SymbolFullSymbol]);
            _menu.EnableCommands(MonitorCommand.RemoveIndicatorAlertCondition);
        }

        if (viewAreaInfo.IsCustomObject())
        {
            _menu.EnableCommands(MonitorCommand.StudySettingsShow);
        }
    }

    /// <summary>
    /// Puts an HTML stream and tab-separated text, both built from this control's IGridData
    /// members, into one data object so target programs can pick either format. Passing true keeps
    /// the data on the clipboard after the program exits. Any failure is logged and not rethrown,
    /// so a busy clipboard does not break the menu.
    /// </summary>
    private void copyAllToClipboard()
    {
        try
        {
            using (var stream = GridToClipboardFormatsConverter.GetHtmlStream(this))
            {
                string textInTabFormat = GridToClipboardFormatsConverter.GetTabSeparatedText(this);
                var dataObject = new DataObject();

                dataObject.SetData(DataFormats.Html, stream);
                dataObject.SetText(textInTabFormat, TextDataFormat.Text);
                Clipboard.SetDataObject(dataObject, true);
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "[InstrumentMonitorControl.copyAllToClipboard]: Can't set data to clipboard.");
        }
    }

    private void applyButtonStyle()
    {
        _instrumentMonitorGrid.ScrollBarStyle.Appearance = Style.ButtonStyle;
    }

    /// <summary>
    /// Works out where dropped rows go relative to the node under the cursor. Suppose the target
    /// node is the third child (index 2) of parent P with 4 children of its own. DragBefore gives
    /// parent P and index 2. DragAfter gives P and index 3. DragInto gives the node itself and
    /// index 4, which appends. A top-level target has no parent, so before and after give a null
    /// parent row. With no node under the cursor the result is null.
    /// </summary>
    private RowsDragDropInfo getDragInfo(DragDropExtendedEventArgs e)
    {
        TreeListNode dropNodeLocation = e.OverNode;
        if (dropNodeLocation == null)
        {
            return null;
        }

        TreeListNode dropNodeParent = dropNodeLocation.ParentNode;
        TreeListNodes dropNodeSiblings = dropNodeParent == null ? dropNodeLocation.TreeList.Nodes : dropNodeParent.Nodes;
        int dropNodeIndex = dropNodeSiblings.IndexOf(dropNodeLocation);

        TreeListNode rowsParentNodeToInsertInto = null;
        int rowsInsertIndex = -1;
        switch (e.DragInsertDirection)
        {
            case DragInsertDirection.DragInto:
                rowsParentNodeToInsertInto = dropNodeLocation;
                rowsInsertIndex = dropNodeLocation.Nodes.Count;
                break;
            case DragInsertDirection.DragBefore:
                rowsParentNodeToInsertInto = dropNodeParent;
                rowsInsertIndex = dropNodeIndex;
                break;
            case DragInsertDirection.DragAfter:
                rowsParentNodeToInsertInto = dropNodeParent;
                rowsInsertIndex = dropNodeIndex + 1;
                break;
            default:
                QUAREVIAUtils.Verify(false, "Not supported drag insert direction {0}", e.DragInsertDirection);
                break;
        }

        IVirtualTableRowUI rowToInsertInto = rowsParentNodeToInsertInto == null ? null : _dataSource.GetRow(rowsParentNodeToInsertInto);

        // The moved rows are all selected nodes, in selection order, not only the node where the
        // drag started.
        CollectionBase focusedNodes = _instrumentMonitorGrid.Selection;
        var rows = new List<IVirtualTableRowUI>(focusedNodes.Count);
        foreach (TreeListNode node in focusedNodes)
        {
            IVirtualTableRowUI row = _dataSource.GetRow(node);
            rows.Add(row);
        }

        return new RowsDragDropInfo(rows, rowToInsertInto, rowsInsertIndex);
    }

    #endregion

    #region IGridData members

    /// <summary>
    /// Lists captions of the visible grid columns in display order, skipping the row-header column;
    /// the per-column string lists are left null.
    /// </summary>
    IEnumerable<KeyValuePair<string, IList<string>>> IGridData.Columns
    {
        get
        {
            var result = new List<KeyValuePair<string, IList<string>>>();
            foreach (TreeListColumn treeListColumn in _instrumentMonitorGrid.VisibleColumns)
            {
                bool isRowHeadersColumn = _dataSource.RowHeadersColumn == treeListColumn;
                if (isRowHeadersColumn)
                {
                    continue;
                }

                IVirtualTableColumnUI column = _dataSource.GetColumn(treeListColumn);
                result.Add(new KeyValuePair<string, IList<string>>(column.ShortCaption, null));
            }

            return result;
        }
    }

    /// <summary>
    /// Visits the grid's nodes and skips those that are not visible. Each remaining row becomes its
    /// caption plus one cell entry per virtual-table cell, so cell order follows the row's Cells
    /// collection.
    /// </summary>
    IList<IGridRowData> IGridData.Rows
    {
        get
        {
            IList<IGridRowData> rows = new List<IGridRowData>();
            _instrumentMonitorGrid.NodesIterator.DoOperation(node =>
            {
                if (!node.Visible)
                {
                    return;
                }

                IVirtualTableRowUI row = _dataSource.GetRow(node);
                IList<IGridCellData> cells = new List<IGridCellData>();

                foreach (IVirtualTableCellUI cell in row.Cells)
                {
                    string text = cell.GetCultureSpecificText();
                    FontStyle textStyle = FontStyle.Regular;
                    if (cell.IsCustomModified)
                    {
                        textStyle = FontStyle.Underline;
                    }

                    Color backColor = Color.Empty;
                    MonitorCellState cellState = cell.State;
                    // A cell without data is exported as the placeholder text on its status
                    // background colour. A condition cell with data takes its fill colour, or its
                    // text colour when it draws a shape. Other cells keep an empty back colour.
                    if (!cellState.HasData)
                    {
                        backColor = Style.GridStyle.GetCellStatusBackColor(cellState.Status);
                        text = DEFAULT_BUFFER_TEXT;
                    }
                    else if (cell.IsCondition)
                    {
                        if (cell.ToFillBackground)
                        {
                            backColor = cell.BackgroundColor;
                        }
                        else if (cell.ToDrawShape)
                        {
                            backColor = cell.TextColor;
                        }
                    }
                    // Condition cells always use black text; other cells get a text colour
                    // computed for the chosen back colour and grid style.
                    Color foreColor = cell.IsCondition ? Color.Black :
                            InstrumentMonitorPaintHelper.GetTextColor(cell, _instrumentMonitorGrid.Style, backColor);
                    var cellData =
                        new GridCellData(backColor, foreColor,
                            HorizontalAlignment.Right, textStyle, text);
                    cells.Add(cellData);
                }

                var rowData = new GridRowData(row.ShortCaption, FontStyle.Regular, ((IGridData)this).HeaderForeColor,
                    HorizontalAlignment.Left, cells);
                rows.Add(rowData);
            });

            return rows;
        }
    }

    /// <summary>
    /// Builds a summary of the form "FullSymbol, Price current, PriceNC netChange". Both numbers
    /// share one colour set by comparing current with open. For example, open 100 and current 101.5
    /// gives the high colour; a lower current gives the low colour; equal values or a missing
    /// current or open keep the default fore colour. A missing current or net change is shown as
    /// the placeholder text.
    /// </summary>
    HeadersIntersectionCellData IGridData.HeadersIntersectionCell
    {
        get
        {
            var data = new HeadersIntersectionCellData(((IGridData)this).HeaderForeColor);

            ThermometerStyle thermometerStyle = _instrumentMonitorGrid.ThermometerPainter.Style;
            data.AppendText(_dataSource.VirtualTable.SymbolSpecification.FullSymbol)
                .AppendText(",").AppendSpace();

            Color priceColor = thermometerStyle.ForeColor;
            if (_dataSource.ThermometerQuote.Current != null &&
                _dataSource.ThermometerQuote.Open != null)
            {
                switch (MathUtilities.Compare(_dataSource.ThermometerQuote.Current.Value,
                    _dataSource.ThermometerQuote.Open.Value))
                {
                    case -1:
                        priceColor = thermometerStyle.LowColor;
                        break;
                    case 0:
                        // leave it as it is
                        break;
                    case 1:
                        priceColor = thermometerStyle.HighColor;
                        break;
                }
            }

            double? thermometerCurrent = _dataSource.ThermometerQuote.Current;
            double? thermometerNetChange = _dataSource.ThermometerQuote.NetChange;

            string current = DEFAULT_BUFFER_TEXT;
            string netChange = DEFAULT_BUFFER_TEXT;

            if (thermometerCurrent != null)
            {
                current = thermometerCurrent.Value.ToString(EnvironmentUtil.SystemCulture);
            }
            if (thermometerNetChange != null)
            {
                netChange = thermometerNetChange.Value.ToString(EnvironmentUtil.SystemCulture);
            }

            data.AppendText("Price ").AppendColoredText(current, priceColor);
            data.AppendText(",").AppendSpace();
            data.AppendText("PriceNC ").AppendColoredText(netChange, priceColor);

            return data;
        }
    }

    /// <summary>
    /// The remaining IGridData colours are read from the grid's current table style on every call,
    /// so an export reflects style changes made after creation.
    /// </summary>
    Color IGridData.HeaderBackColor
    {
        get
        {
            return _instrumentMonitorGrid.TableStyle.HeaderBackColor;
        }
    }

    Color IGridData.HeaderForeColor
    {
        get
        {
            return _instrumentMonitorGrid.TableStyle.HeaderTextColor;
        }
    }

    Color IGridData.OddRowColor
    {
        get
        {
            return _instrumentMonitorGrid.TableStyle.OddRowBackColor;
        }
    }

    Color IGridData.EvenRowColor
    {
        get
        {
            return _instrumentMonitorGrid.TableStyle.EvenRowBackColor;
        }
    }

    Color IGridData.BorderColor
    {
        get
        {
            return _instrumentMonitorGrid.TableStyle.TableBorderColor;
        }
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Managed cleanup runs only when disposing: designer components first, then the data source,
    /// which also tears down activities, the menu and the tooltip.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        Log.Info("[InstrumentMonitorControl] Disposing Instrument Monitor Table Control started.");
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }

            releaseDataSource();
        }

        base.Dispose(disposing);
        Log.Info("[InstrumentMonitorControl] Disposing Instrument Monitor Table Control finished.");
    }
    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Designer layout; the grid fills the control and starts disabled, to be enabled only by
    /// enableDataSourceActivities.
    /// </summary>
    private void InitializeComponent()
    {
        this._instrumentMonitorGrid = new InstrumentMonitorGrid.InstrumentMonitorGrid();
        this.SuspendLayout();
        // 
        // _instrumentMonitorGrid
        // 
        this._instrumentMonitorGrid.Dock = System.Windows.Forms.DockStyle.Fill;
        this._instrumentMonitorGrid.Location = new System.Drawing.Point(0, 0);
        this._instrumentMonitorGrid.Name = "_instrumentMonitorGrid";
        this._instrumentMonitorGrid.Size = new System.Drawing.Size(150, 150);
        this._instrumentMonitorGrid.Enabled = false;
        this._instrumentMonitorGrid.TabIndex = 0;
        // 
        // InstrumentMonitorControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this._instrumentMonitorGrid);
        this.Name = "InstrumentMonitorControl";
        this.Text = "InstrumentMonitorControl";
        this.ResumeLayout(false);
    }

    #endregion

    #region InstrumentMonitorControlBase members

    /// <summary>
    /// The preferred size is computed by the grid.
    /// </summary>
    public override Size FitSize
    {
        get { return _instrumentMonitorGrid.CalculatePreferredSize(); }
    }

    /// <summary>
    /// Passes focus on to the grid so keyboard input reaches it as soon as the control is entered.
    /// </summary>
    protected override void OnEnter(EventArgs e)
    {
        base.OnEnter(e);
        _instrumentMonitorGrid.Select();
    }

    /// <summary>
    /// Base shortcuts take precedence; any left over are tried against the shortcut commands this
    /// control handles on its own, which are chart removal and study deletion.
    /// </summary>
    protected override bool HandleShortcutKeys(Keys shortcutKeys)
    {
        if (base.HandleShortcutKeys(shortcutKeys))
        {
            return true;
        }
            
        return TryProcessCommandsCalledByShortcutKeys(shortcutKeys, tryProcessCommandCalledByShortcutKeys);
    }

    /// <summary>
    /// While the grid flag is set, the base preview is skipped and false is returned.
    /// </summary>
    protected override bool ProcessKeyPreview(ref Message m)
    {
        if (_instrumentMonitorGrid.AreSubscribersNotAllowedToHandleKeyDown)
        {
            return false;
        }

        return base.ProcessKeyPreview(ref m);
    }

    /// <summary>
    /// Re-applies the scroll-bar button style after the base class handles a style change.
    /// </summary>
    protected override void OnControlStyleChanged()
    {
        base.OnControlStyleChanged();
        applyButtonStyle();
    }

    /// <summary>
    /// Setting the current value does nothing, so enable and disable each run only on a real change
    /// and never twice in a row.
    /// </summary>
    private bool AreDataSourceActivitiesEnabled
    {
        get { return _areDataSourceActivitiesEnabled; }
        set
        {
            if (_areDataSourceActivitiesEnabled == value)
            {
                return;
            }

            _areDataSourceActivitiesEnabled = value;
            if (_areDataSourceActivitiesEnabled)
            {
                enableDataSourceActivities();
            }
            else
            {
                disableDataSourceActivities();
            }
        }
    }

    /// <summary>
    /// Column best fit acts on the column under the stored hit, if any. Resize reset best-fits
    /// every column, and copy-all runs locally. Any other command is resolved against the hit where
    /// the menu was opened and forwarded, which is why _menuHitInfo is cleared only after this
    /// method returns.
    /// </summary>
    private void processMenuItemClick()
    {
        switch (_menu.LastClickedItemCommand)
        {
            case MonitorCommand.ColumnBestFit:
                if (_menuHitInfo.Column != null)
                {
                    _menuHitInfo.Column.BestFit();
                }
                break;
            case MonitorCommand.ColumnResizeReset:
                _instrumentMonitorGrid.BestFitColumns();
                break;
            case MonitorCommand.CopyAll:
                copyAllToClipboard();
                break;
            case MonitorCommand.None:
                break;
            default:
                ViewAreaInfo viewAreaInfo = ViewAreaInfoProvider.GetViewAreaInfo(_menuHitInfo, _dataSource);
                requestMenuCommandExecution(_menu.Type, _menu.LastClickedItemCommand, viewAreaInfo);
                break;
        }
    }

    /// <summary>
    /// Menus of an indicator-header type apply the command to every selected row header, and an
    /// empty selection is logged as an error. Other menus send only the context of the area where
    /// the menu was opened.
    /// </summary>
    private void requestMenuCommandExecution(MonitorContext menuType, MonitorCommand command, ViewAreaInfo viewAreaInfo)
    {
        if (MonitorContextInfo.IsIndicatorHeader(menuType))
        {
            if (!tryProcessIndicatorHeaderCommand(command))
            {
                Log.Error($"[InstrumentMonitorControl.requestMenuCommandExecution]: Command {command} " +
                          "can not be processed for currently selected row headers!");
            }
        }
        else
        {
            OnCommandExecutionRequested(new MonitorCommandEventArgs(command, viewAreaInfo.GetContextInfo()));
        }
    }

    /// <summary>
    /// Sends one request carrying the context of each selected row header, focused row first;
    /// returns false without raising anything when no known row header is selected.
    /// </summary>
    private bool tryProcessIndicatorHeaderCommand(MonitorCommand command)
    {
        List<ViewAreaInfo> selectedRowsInfo = getSelectedRowsInfo();
        if (selectedRowsInfo.Count == 0)
        {
            return false;
        }

        var contextInfos = new List<MonitorContextInfo>();
        foreach (ViewAreaInfo viewAreaInfo in selectedRowsInfo)
        {
            contextInfos.Add(viewAreaInfo.GetContextInfo());
        }

        OnCommandExecutionRequested(new MonitorCommandEventArgs(command, contextInfos));
        return true;
    }

    /// <summary>
    /// Uses the selected column's chart header; returns false without a request when that column
    /// does not resolve to a chart header.
    /// </summary>
    private bool tryProcessRemoveChartCommand()
    {
        ViewAreaInfo viewAreaInfo = ViewAreaInfoProvider.GetChartHeaderInfo(_instrumentMonitorGrid.SelectedColumn, _dataSource);
        if (!viewAreaInfo.IsUnknown)
        {
            OnCommandExecutionRequested(new MonitorCommandEventArgs(MonitorCommand.ChartRemove, viewAreaInfo.GetContextInfo()));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only chart removal and study deletion are handled here; any other command returns false so
    /// the shortcut stays unhandled.
    /// </summary>
    private bool tryProcessCommandCalledByShortcutKeys(MonitorCommand command)
    {
        if (command == MonitorCommand.ChartRemove)
        {
            return tryProcessRemoveChartCommand();
        }

        if (command == MonitorCommand.StudyDelete)
        {
            return tryProcessIndicatorHeaderCommand(command);
        }

        return false;
    }

    #endregion
    #region IArchiveSerializable members

    /// <summary>
    /// Archive layout: one version byte, then the grid layout as a counted byte array.
    /// </summary>
    void IArchiveSerializable.Serialize(IBitWriter archive)
    {
        Log.Debug($"[InstrumentMonitorControl.Serialize] Started. Version: {SERIALIZATION_VERSION}.");
        QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

        archive.WriteByte(SERIALIZATION_VERSION);
        serializeRecentVersion(archive);
        Log.Debug("[InstrumentMonitorControl.Serialize] Finished.");
    }

    /// <summary>
    /// Version 0 archives carry one extra byte after the version, which is read and discarded;
    /// after that both versions share the same layout format. Any other version fails the
    /// verification.
    /// </summary>
    void IArchiveSerializable.Deserialize(IBitReader archive)
    {
        QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
        byte version = archive.ReadByte();

        Log.Info($"[InstrumentMonitorControl.Deserialize] Started. Version: {version}.");
        switch (version)
        {
            case 0:
                archive.ReadByte();
                deserializeVersion0(archive);
                break;
            case 1:
                deserializeVersion0(archive);
                break;
            default:
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}",
                    version, GetType());
                break;
        }

        Log.Info("[InstrumentMonitorControl.Deserialize] Finished.");
    }

    private void serializeRecentVersion(IBitWriter archive)
    {
        byte[] serializableData = _instrumentMonitorGrid.SerializeLayout();
        archive.WriteCountedByteArray(serializableData);
    }

    /// <summary>
    /// Restores the grid layout and then refreshes column metadata and minimum widths from the data
    /// source, so Initialize must have run before deserializing.
    /// </summary>
    private void deserializeVersion0(IBitReader archive)
    {
        byte[] serializableData = archive.ReadCountedByteArray();
        _instrumentMonitorGrid.DeserializeLayout(serializableData);
        _dataSource.UpdateColumnsMetadata();
        _dataSource.UpdateColumnsMinWidth();
    }

    #endregion
}
}
