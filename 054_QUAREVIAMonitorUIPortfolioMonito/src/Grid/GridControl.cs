/*
 * GridControl is a WinForms grid (DevExpress) that shows portfolio monitor rows. The constructor
 * builds a banded view, sets its options, attaches seven helper extensions (layout, tooltip, menu,
 * view-area lookup, clipboard, titles and cell drag-drop), creates the cell editors and hooks
 * view, menu, layout and system events to private handlers. Public members either forward to a
 * helper or translate between the view's row handles and data-source rows. Menu settings go to the
 * menu manager. Sorting, drag-drop and band-order queries go to the layout manager. The helpers
 * are created in the constructor before anything can call those forwarding members, and the event
 * accessors and getters rely on this.
 */
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Collections;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.Autosuggest;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.Indicators;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Table.Columns;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Table.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.Window;
using QUAREVIA.Market.UI.Accessories;
using QUAREVIA.Market.UI.Accessories.LabelManager;
using QUAREVIA.Market.UI.Accessories.StackedOrders;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.DragDrop;
using QUAREVIA.Monitor.Service.MonitorControllerContract.MdpHistory;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint.Button;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Layout;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Menu;
using QUAREVIA.Monitor.UI.PortfolioMonitor.ToolTip;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "It is designed as such.")]
    internal sealed partial class GridControl : GridTable, IGridControl, IArchiveSerializable
    {
        public const int DOM_BUTTONS_WIDTH = 16;

        /// <summary>
        /// Three width steps for the working-orders icon, decreasing from 24 to 16 to 12.
        /// </summary>
        public const int WORKING_ORDERS_ICON_MAX_WIDTH = 24;
        public const int WORKING_ORDERS_ICON_MIDDLE_WIDTH = 16;
        public const int WORKING_ORDERS_ICON_MIN_WIDTH = 12;

        /// <summary>
        /// This is stored as a byte, so any future serialization version must stay between 0 and
        /// 255.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        /// <summary>
        /// Step sizes for the spin editors; the shift step is ten times the default.
        /// </summary>
        private const int DEFAULT_SPIN_STEP = 1;
        private const int SHIFT_SPIN_STEP = 10;

        /// <summary>
        /// Used as the Interval of _centerPricesInAllMonitorsTimer, whose Tick is handled by
        /// centerPricesInAllMonitorsTimerTick.
        /// </summary>
        private const int CENTER_PRICES_IN_ALL_MONITORS_DELAY = 1000; /* 1 second */

        private const int USER_VALUE_LENGTH_LIMIT = 255;

        private const string USER_VALUE_CELL_MASK_EDITOR = ".";

        /// <summary>
        /// The four DOM button tags run from 0 to 3 and must stay distinct so that a button can be
        /// told apart by its tag alone.
        /// </summary>
        private const int DETAILED_DOM_BUTTON_TAG = 0;

        private const int EXPAND_DOM_BUTTON_TAG = 1;

        private const int COLLAPSE_DOM_BUTTON_TAG = 2;

        private const int DOM_COMPRESSION_MODE_BUTTON_TAG = 3;

        /// <summary>
        /// These editor names are internal so that other types in the assembly can refer to the
        /// editors; the two working-order names are passed to createWorkingOrderEditor in the
        /// constructor.
        /// </summary>
        internal const string SPIN_CELL_EDITOR_NAME = "_spinCellEditor";
        internal const string TEXT_CELL_EDITOR_NAME = "_textCellEditor";
        internal const string SYMBOL_CELL_EDITOR_NAME = "_symbolCellEditor";
        internal const string WORKING_ORDER_EDITOR_NAME = "_workingOrdersCellEditor";
        internal const string WORKING_ORDER_INSIDE_MARKET_EDITOR_NAME = "_workingOrdersCellInsideMarketEditor";
        /// <summary>
        /// Accepts an optional leading minus or a digit, then digits, an optional dot and more
        /// digits, or else a dot followed by digits; for example "12.5", "-3" and ".25" all match.
        /// </summary>
        internal const string CUSTOM_PRICE_CELL_MASK_EDITOR = @"([-]|\d)\d*\.?\d*|(\.)\d*";

        private readonly Color _normalDomCompressionBackColor = Color.FromArgb(217, 217, 217); //D9D9D9
        private readonly Color _compressedDomCompressionBackColor= Color.FromArgb(59, 81, 121);  //3B5179
        /// <summary>
        /// This is the only view: the constructor makes it the MainView, adds it to ViewCollection
        /// and points it back at this control.
        /// </summary>
        private readonly ThemedBandedGridView _gridView;
        private readonly ViewAreaInfoProvider _viewAreaInfoProvider;
        private readonly LayoutManager _layoutManager;
        private readonly ColumnsTitleManager _titleManager;
        private readonly PortfolioMonitorToolTipManager _toolTipManager;
        private readonly PortfolioMonitorMenuManager _menuManager;
        private readonly ClipboardUtility _clipboardUtility;
        /// <summary>
        /// Holds the seven helpers built in the constructor, each created with this control; the
        /// initializer also stores each helper in its own typed field.
        /// </summary>
        private readonly List<GridControlExtension> _gridControlExtensions;

        private IPortfolioMonitorDataSource _dataSource;
        private IVisualTradingNotificationsManager _visualTradingNotificationsManager;
        private IVisualColumnNotificationsManager _columnNotificationsManager;

        private MonitorControlStyle _controlStyle;

        private ShortcutKeysCache<MonitorCommand> _shortcutKeysCache;

        /// <summary>
        /// Both row lists start empty rather than null.
        /// </summary>
        private IList<IPortfolioMonitorRow> _filteredRows = new List<IPortfolioMonitorRow>();
        private IList<IPortfolioMonitorRow> _unfilteredRows = new List<IPortfolioMonitorRow>();
        private IPortfolioMonitorRow _editingRow;
        private bool _isEditingCompletedByEnterKey;

        /// <summary>
        /// Trading buttons start visible, while RFQ buttons start hidden.
        /// </summary>
        private bool _areTradingButtonsVisible = true;
        private bool _areRfqButtonsVisible;

        private ViewAreaInfo _mouseDownViewAreaInfo;

        private bool _isSymbolBeingEdited;
        private bool _isOrderSizeBeingEdited;
        private bool _isUserValueBeingEdited;
        private bool _isPriceBeingEdited;
        private bool _isNewEmptyRowEdited;
        private IPortfolioMonitorRow _anchorRowForNewSymbol;

        private readonly IDictionary<int, int> _listSourceIndexToRowHandleMap = new Dictionary<int, int>();

        private int _pivotRowHandle = -1;

        /// <summary>
        /// The two DOM button editors come from createDomButtonsEditor, with and without the
        /// detailed-DOM button.
        /// </summary>
        private readonly RepositoryItemInTableButtonEdit _domButtonsEditorWithDetailedDom;
        private readonly RepositoryItemInTableButtonEdit _domButtonsEditor;

        /// <summary>
        /// Caches images rendered from a single InTableToggleButton. clearButtonImagesCache empties
        /// it when the view raises Layout and when display settings change.
        /// </summary>
        private readonly ButtonImageCache _buttonImageCache;

        private readonly Dictionary<string, RepositoryItemButtonEdit> _cellEditorButtons = new Dictionary<string, RepositoryItemButtonEdit>();

        private readonly RepositoryItemBaseSpinEdit _priceCellEditor;
        private readonly RepositoryItemBaseSpinEdit _spinCellEditor;
        private readonly RepositoryItemInTableTextEdit _textCellEditor;
        private readonly RepositoryItemAutosuggestTextEdit _symbolCellEditor;
        private readonly RepositoryItemInTableButtonEdit _workingOrderEditor;
        private readonly RepositoryItemInTableButtonEdit _workingInsideMarketOrderEditor;
        
        private readonly CustomRendererManager _customRendererManager;

        private readonly GridCellDragDrop _gridCellDragDrop;

        private readonly StackedOrdersPopup _stackedOrdersPopup;

        private readonly Timer _centerPricesInAllMonitorsTimer;

        private ViewAreaInfo _lastFocusedViewAreaInfo;
        private ViewAreaInfo _lastMouseClickViewAreaInfo;

        /// <summary>
        /// Starts with both parts null so that FocusedCellData returns an object even before any
        /// cell has been focused.
        /// </summary>
        private FocusedCellData _focusedCellData = new FocusedCellData(null, null);

        private BaseEdit _activeDomButtonsEditor;

        private IDataflowTracker _dataflowTracker;

        private readonly GridBandRenameHelper _bandRenameHelper;

        private int _drawingSuspendCount;
        private bool _isDrawingAfterResumeRequired;

        private GridFocusHolder _gridFocusHolder;

        /// <summary>
        /// Keyed by colour; the constructor creates it empty.
        /// </summary>
        private Dictionary<Color, Image> _detailedDomButtonImageMap;

        public GridControl()
        {
            // The custom GridView is created with a null argument and registered as both MainView
            // and a member of ViewCollection before any options are set.
            _gridView = new Monitor.UI.PortfolioMonitor.Grid.CustomPaint.GridView(null);
            MainView = _gridView;
            ViewCollection.Add(_gridView);

            // The built-in tooltip controller is switched off.
            ToolTipController = new ToolTipController {Active = false};

            _gridView.OptionsView.EnableAppearanceEvenRow = false;
            _gridView.OptionsView.EnableAppearanceOddRow = false;

            _gridView.GridControl = this;

            _gridView.AllowSortUsingBands = false;
            _gridView.FirstColumnAsRowHeaders = true;

            _gridView.AllowSelectHeadersOnClick = true;
            _gridView.DrawFocusedCellSelection = true;

            _gridView.AllowSelectLastRow = false;

            _gridView.OptionsView.ShowColumnHeaders = false;
            _gridView.OptionsView.AllowHtmlDrawHeaders = true;

            _gridView.FocusRectStyle = DrawFocusRectStyle.None;

            _gridView.Appearance.BandPanel.TextOptions.Trimming = Trimming.EllipsisCharacter;

            _gridView.Appearance.HeaderPanel.TextOptions.Trimming = Trimming.EllipsisCharacter;
            _gridView.Appearance.HeaderPanelSelected.TextOptions.Trimming = Trimming.EllipsisCharacter;
            // When there is a row-header column, cells are selected one by one, so that symbol
            // cells can be picked separately from whole rows; otherwise selection is by row.
            // SelectedSymbolCellRowHandles reads the selection the same way in each mode.
            _gridView.OptionsSelection.MultiSelectMode = ShallHaveRowHeadersColumn 
                ? GridMultiSelectMode.CellSelect 
                : GridMultiSelectMode.RowSelect;                                                                  
            _gridView.OptionsSelection.MultiSelect = true;

            _gridView.OptionsCustomization.AllowColumnMoving = true;   	                       
            _gridView.OptionsCustomization.AllowChangeBandParent = true;   	                        
            // All options are stored in the layout, and columns missing from a saved layout are
            // kept rather than removed when that layout is restored.
            _gridView.OptionsLayout.StoreAllOptions = true;
            _gridView.OptionsLayout.Columns.RemoveOldColumns = false;
            _gridView.OptionsLayout.Columns.StoreAllOptions = true;

            setGridOptions();

            // Tab is not used for navigation, and the find panel is disabled.
            _gridView.OptionsNavigation.UseTabKey = false;
            _gridView.OptionsFind.AllowFindPanel = false;
            
            _gridView.AllowFocusCellOnWheelClick = true;                              
            // The custom button column sits at visible index 1 when there is a row-header column;
            // otherwise -1 turns it off.
            _gridView.RowHeaderCustomButtonColumnVisibleIndex = ShallHaveRowHeadersColumn ? 1 : -1;
            _gridView.ShowButtonMode = ShowButtonModeEnum.ShowAlways;

            _gridView.HighlightFocusedRowColumn = true;

            // Each assignment inside the initializer both fills a typed field and adds the helper
            // to the list, so the two always refer to the same instances.
            _gridControlExtensions = new List<GridControlExtension>
            {
                (_layoutManager = new LayoutManager(this)),
                (_toolTipManager = new PortfolioMonitorToolTipManager(this)),
                (_menuManager = new PortfolioMonitorMenuManager(this)),
                (_viewAreaInfoProvider = new ViewAreaInfoProvider(this)),
                (_clipboardUtility = new ClipboardUtility(this)),
                (_titleManager = new ColumnsTitleManager(this)),
                (_gridCellDragDrop = new GridCellDragDrop(this))
            };

            _customRendererManager = new CustomRendererManager(this);

            _stackedOrdersPopup = new StackedOrdersPopup(this);

            // View events are hooked to private handlers. TopRowChanged and LeftCoordChanged share
            // one handler because both change which cells are on screen.
            _gridView.FocusedCellChanged += onGridViewFocusedCellChanged;
            _gridView.SelectedBandChanged += onGridViewSelectedBandChanged;

            _gridView.ValidatingEditor += onGridViewValidatingEditor;
            _gridView.CustomRowFilter += onGridViewCustomRowFilter;
            _gridView.HiddenEditor += onGridViewHiddenEditor;
            _gridView.KeyDown += onGridViewKeyDown;
            _gridView.KeyUp += onGridViewKeyUp;
            _gridView.CustomColumnSort += onGridViewCustomColumnSort;
            _gridView.TopRowChanged += onCellVisibilityChanged;
            _gridView.LeftCoordChanged += onCellVisibilityChanged;
            _gridView.RowStyle += onGridViewRowStyle;
            _gridView.RowCellStyle += onGridViewRowCellStyle;
            _gridView.RowHeaderCustomButtonClicked += onRowHeaderCustomButtonClicked;
            _gridView.RowHeaderCustomButtonRequest += onRowHeaderCustomButtonRequest;
            _gridView.CustomDrawnCellRequest += onCustomDrawnCellRequest;
            _gridView.Layout += clearButtonImagesCache;
            _gridView.StartingMouseSelection += onGridViewStartingMouseSelection;
            _gridView.BestFitBandRequested += onGridViewBestFitBandRequested;

            // This button is used only as the rendering template for the image cache.
            var inTableButton = new InTableToggleButton {AutoEllipsis = true, Padding = Padding.Empty};
            _buttonImageCache = new ButtonImageCache(inTableButton);

            // A change in display settings clears the cached button images, as a view layout
            // change does.
            SystemEvents.DisplaySettingsChanged += clearButtonImagesCache;

            // The editors are created once here and kept in readonly fields. The working-order
            // editors differ only by name and by the inside-market flag.
            _textCellEditor = createTextCellEditor();
            _symbolCellEditor = createSymbolCellEditor();
            _domButtonsEditorWithDetailedDom = createDomButtonsEditor(true);
            _domButtonsEditor = createDomButtonsEditor(false);
            _spinCellEditor = createSpinCellEditor();
            _priceCellEditor = createCustomPriceCellEditor();
            _workingOrderEditor = createWorkingOrderEditor(WORKING_ORDER_EDITOR_NAME, false);
            _workingInsideMarketOrderEditor = createWorkingOrderEditor(WORKING_ORDER_INSIDE_MARKET_EDITOR_NAME, true);

            // Font size is given in pixels, not points.
            DomButtonsEditorFont = new Font("Tahoma", 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            
            // Both subscriptions work because the menu and layout managers were created in the
            // extensions initializer above.
            _menuManager.MenuCommandSelected += onMenuManagerMenuCommandSelected;
            _layoutManager.LayoutModified += onLayoutManagerLayoutModified;

            // These hooks decide which repository editor a cell uses, for display and for editing
            // separately.
            _gridView.ShowingEditor += onGridViewShowingEditorForCellEditor;
            _gridView.UpdatingEditorProperties += onGridViewUpdatingEditorProperties;
            _gridView.ShownEditor += onGridViewShownEditorForCellEditor;
            _gridView.CustomRowCellEdit += onGridViewCustomRowCellEditForCellEditor;
            _gridView.CustomRowCellEditForEditing += onGridViewCustomRowCellEditForEditing;

            // A WinForms Timer starts disabled, so Tick fires only once the timer is started or
            // enabled.
            _centerPricesInAllMonitorsTimer = new Timer
                {
                    Interval = CENTER_PRICES_IN_ALL_MONITORS_DELAY
                };
            _centerPricesInAllMonitorsTimer.Tick += centerPricesInAllMonitorsTimerTick;

            _bandRenameHelper = new GridBandRenameHelper(this);
            _bandRenameHelper.NewNameCommitted += onBandRenameHelperNewNameCommitted;

            // The map starts empty.
            ColumnToParentBandNameMap = new Dictionary<IPortfolioMonitorColumn, string>();

            // Custom price cell editing is off until it is enabled.
            IsCustomPriceCellEditingAllowed = false;

            _detailedDomButtonImageMap = new Dictionary<Color, Image>();
        }

		public event EventHandler<SymbolEnteredEventArgs> SymbolEntered;
        public event EventHandler<EventArgs> FocusedCellDataChanged;
        public event EventHandler<SelectedColumnChangedEventArgs> SelectedColumnChanged;
        public event EventHandler<DataEventArgs<MonitorContextInfo>> PrepareMenuData;

        /// <summary>
        /// Subscriptions go straight to the layout manager, which is created in the constructor, so
        /// handlers receive its events directly.
        /// </summary>
        public event EventHandler<DataEventArgs<IEnumerable<IPortfolioMonitorRow>>> SortingTypeChanged
        {
            add
            {
                _layoutManager.SortingTypeChanged += value;
            }
            remove
            {
                _layoutManager.SortingTypeChanged -= value;
            }
        }

        /// <summary>
        /// Like SortingTypeChanged, this passes subscriptions through to the layout manager.
        /// </summary>
        public event EventHandler<DragDropPortfolioMonitorRowsEventArgs> DragDropRowsCompleted
        {
            add
            {
                _layoutManager.DragDropRowsCompleted += value;
            }
            remove
            {
                _layoutManager.DragDropRowsCompleted -= value;
            }
        }

        public event EventHandler<DataEventArgs<IPortfolioMonitorRow>> RowStateButtonClicked;
        public event EventHandler<EventArgs> GridStyleChanged;
		
        /// <summary>
        /// Without a row-header column the view selects rows, so a copy of SelectedRows is
        /// returned. With one, each selected symbol-column cell whose row header is not selected
        /// gives its row handle. For example, selected symbol cells in rows 2 and 5, where row 5's
        /// header is also selected, give [2].
        /// </summary>
        public IList<int> SelectedSymbolCellRowHandles
        {
            get
            {
                if (!ShallHaveRowHeadersColumn)
                {
                    return new List<int>(_gridView.SelectedRows);
                }

                var rowHandles = new List<int>();
                foreach(var gridCell in _gridView.GetSelectedCells())
                {
                    if (IsSymbolColumn(gridCell.Column) && !_gridView.IsRowHeaderSelected(gridCell.RowHandle))
                    {
                        rowHandles.Add(gridCell.RowHandle);
                    }
                }
                return rowHandles;
            }
       }

        /// <summary>
        /// Uses symbol-cell selection only when there is a row-header column and no whole row is
        /// selected; otherwise it uses SelectedRows. If nothing is selected, it returns the focused
        /// row, but only when that row maps to a data-source row and the caller allows it; failing
        /// that, it returns an empty list.
        /// </summary>
        public IList<int> GetSelectedContextRowHandles(bool isFocusedRowUsedIfEmptySelection)
        {
            var selectedRowHandles = ShallHaveRowHeadersColumn && _gridView.SelectedRowsCount == 0
                ? SelectedSymbolCellRowHandles
                : _gridView.SelectedRows;

            if (selectedRowHandles.Count > 0)
            {
                return selectedRowHandles;
            }

            if (isFocusedRowUsedIfEmptySelection && GetDataSourceRow(_gridView.FocusedRowHandle) != null)
            {
                return new List<int> { _gridView.FocusedRowHandle };
            }

            return new List<int>();
        }

        public SortingData SortingData
        {
            [DebuggerStepThrough]
            get { return _layoutManager.SortingData; }
        }

        public ColumnGroupStyle GroupStyle
        {
            [DebuggerStepThrough]
            get { return _layoutManager.GroupStyle; }
        }

        /// <summary>
        /// Returns the stored FocusedCellData instance, which is never null because the field is
        /// initialized.
        /// </summary>
        public FocusedCellData FocusedCellData
        {
            get { return _focusedCellData; }
        }

        public IDragDrop<IPortfolioMonitorColumn, IPortfolioMonitorRow> CellDragDrop
        {
            [DebuggerStepThrough]
            get { return _gridCellDragDrop; }
        }

        public void SetPortfolios(IList<string> portfolios)
        {
            _menuManager.SetPortfolios(portfolios);
        }

        public void SetOrderFillEffectValues(IEnumerable<OrderFillEffect> orderFillEffects)
        {
            _menuManager.SetOrderFillEffectValues(orderFillEffects);
        }

        public void SetAnalyticsMenuItemsVisibility(bool analyticsMenuItemsVisibile)
        {
            _menuManager.SetAnalyticsMenuItemsVisibility(analyticsMenuItemsVisibile);
        }

        public void SetLabelMenuItemsVisibility(bool labelMenuItemsVisibile)
        {
            _menuManager.SetLabelMenuItemsVisibility(labelMenuItemsVisibile);
        }

        public void SetTradingMenuItemsVisibility(bool tradingMenuItemsVisible)
        {
            _menuManager.SetTradingMenuItemsVisibility(tradingMenuItemsVisible);
        }

        public void SetCanSaveToTemplate(bool canSave)
        {
            _menuManager.SetCanSaveToTemplate(canSave);
        }

        /// <summary>
        /// Walks visible positions from 0 to RowCount - 1 and turns each into a row handle. It
        /// skips handles with no data-source row and child rows (those whose ParentRow is set), so
        /// only top-level rows come back in display order.
        /// </summary>
        public IList<IPortfolioMonitorRow> GetVisibleRows()
        {
            var list = new List<IPortfolioMonitorRow>();
            for (int i = 0; i < _gridView.RowCount; i ++)
            {
                int visibleIndex = _gridView.GetVisibleRowHandle(i);
                var dataSourceRow = GetDataSourceRow(visibleIndex);

                if (dataSourceRow != null && dataSourceRow.ParentRow == null)
                {
                    list.Add(dataSourceRow);
                }
            }
            return list;
        }

        /// <summary>
        /// Maps each visible bound grid column to its data-source column, keeping the grid's order.
        /// </summary>
        public IList<IPortfolioMonitorColumn> GetVisibleColumns()
        {
            var visibleColumnsList = new List<IPortfolioMonitorColumn>();

            foreach (var visibleColumn in GetVisibleBoundColumns())
            {
                visibleColumnsList.Add(GetDataSourceColumn(visibleColumn));
            }
            return visibleColumnsList;
        }

        /// <summary>
        /// Returns the layout manager's list itself, not a copy.
        /// </summary>
        public IList<ChartId> GetChartsOrder()
        {
            return _layoutManager.ChartBandsOrder;
        }

        public IList<StudyIndicatorKey> GetOutputsOrder()
        {
            return _layoutManager.OutputBandsOrder;
        }

        /// <summary>
        /// Turns the data-source index into a row handle and moves focus only when the handle is
        /// valid; otherwise nothing changes.
        /// </summary>
        public void ActivateRow(int dataSourceRowIndex)
        {
            int rowHandle = _gridView.GetRowHandle(dataSourceRowIndex);
            if (_gridView.IsValidRowHandle(rowHandle))
            {
                _gridView.FocusedRowHandle = rowHandle;
            }
        }

        /// <summary>
        /// Focuses row handle 0 in the symbol column without checking that the row exists.
        /// </summary>
        public void MoveFocusToFirst()
        {
            _gridView.FocusedRowHandle = 0;
            _gridView.FocusedColumn = GetSymbolColumn();
        }

        /// <summary>
        /// Looks the column up by field name, so an unknown name gives false instead of an error.
        /// </summary>
        public bool IsColumnVisibleOnScreen(string columnUniqueName)
        {
            var column = _gridView.Columns.ColumnByFieldName(columnUniqueName);

            return column != null && _gridView.IsColumnVisibleOnScreen(column, true);
        }

        /// <summary>
        /// A row counts as on screen when its handle is valid and it is not hidden, so a partly
        /// visible row counts.
        /// </summary>
        public bool IsRowVisibleOnScreen(int rowIndex)
        {
            var rowHandle = _gridView.GetRowHandle(rowIndex);
            return _gridView.IsValidRowHandle(rowHandle) && _gridView.IsRowVisible(rowHandle) != RowVisibleState.Hidden;
        }

        /// <summary>
        /// Looks the column up by field name and checks whether it is in the view's sorted columns.
        /// </summary>
        public bool IsColumnSorted(string columnUniqueName)
        {
            var column = _gridView.Columns.ColumnByFieldName(columnUniqueName);
            return _gridView.SortedColumns.Contains(column);
        }
    }
}
