/*
 * Shows symbol search results in a grid under a header with a result count and a progress bar,
 * plus a right-click menu of actions for the selected symbol. The owner must call
 * SetSymbolSearchDataSource and InitializeLayout before Populate, because Populate checks both
 * through UpdateSymbolColors and the layout guard. Populate builds a table from the response,
 * recreates the columns and the row colouring by exchange type, binds the table and restores the
 * saved layout. Menu clicks and double-clicks all go through handleSymbolListCommand. Copy and
 * select-all run inside the control, and the display commands are checked by OnUserCommand and
 * then raised as UserCommand.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.SymbolSearch.Client.Layout;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;

using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using QUAREVIA.SymbolSearch.Client.Tokening;

namespace QUAREVIA.SymbolSearch.Client
{
    internal partial class SearchResultControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Passed as the Interval of every cell tooltip built in
        /// gridToolTipControllerGetActiveObjectInfo.
        /// </summary>
        private const int TOOLTIP_DISPLAYED_INTERVAL = 700;

        /// <summary>
        /// Starts with the default colours, so UpdateSymbolColors changes nothing until the data
        /// source reports a different, non-empty set.
        /// </summary>
        private SymbolColors _colors = SymbolColors.GetDefaultColors();

        /// <summary>
        /// Set once by InitializeLayout. Populate refuses to run while it is false, because it
        /// calls _layoutManager.
        /// </summary>
        private bool _layoutInitialized;

        private LayoutManager _layoutManager;

        /// <summary>
        /// Static, so one editor instance is shared by every highlighted column in every instance
        /// of this control.
        /// </summary>
        private static RepositoryItem _tokenedColumnEditor;

        /// <summary>
        /// Bound to SymbolsGridView in the constructor. Populate clears its cache before binding
        /// each new table.
        /// </summary>
        private readonly ResultSortingManager _sortingManager;
        private SymbolSearchDataSource _dataSource;
        #endregion

        #region Events

        #region UserCommand

        /// <summary>
        /// Raised only for the chart, CSpec, time and sales, spread pyramid and double-click
        /// commands, and only after OnUserCommand has validated the selected row.
        /// </summary>
        public event EventHandler<SymbolListUserCommandEventArgs> UserCommand;

        /// <summary>
        /// Raises nothing unless exactly one row is selected. The command passes if the row's
        /// exchange type is not None. The double-click command also passes when both the symbol
        /// name and the exchange name are non-empty. Example: a row with exchange type None, a
        /// symbol name and an exchange name passes for a double-click, and the event carries
        /// enabled = false. The same row with DisplayChart is dropped.
        /// </summary>
        protected virtual void OnUserCommand(SymbolListCommand command)
        {
            SymbolDataRow dataRow = getSelectedDataRow();
            if (dataRow == null)
            {
                return;
            }

            // Computed before validation because it is both one of the conditions and the flag
            // passed on in the event args.
            bool enabledDataRow = isExchangeEnabled(dataRow.ExchangeType);

            bool validationSuccessful =
                (!string.IsNullOrEmpty(dataRow.QuareviaSymbolName) &&
                !string.IsNullOrEmpty(dataRow.ExchangeName) &&
                (command == SymbolListCommand.PreferredActionOnDblClickOnSymbol)) ||
                enabledDataRow;

            if (!validationSuccessful)
            {
                return;
            }

            EventsHelper.InvokeEventHandler(UserCommand, this,
                new SymbolListUserCommandEventArgs(command, dataRow.QuareviaSymbolName, dataRow.ExchangeName, enabledDataRow));
        }

        #endregion UserCommand

        #endregion Events

        #region Properties

        #region NResultsLabel

        /// <summary>
        /// Gives other classes in the assembly access to the designer's count label, which Populate
        /// and Clear otherwise write.
        /// </summary>
        internal Label NResultsLabel
        {
            get
            {
                return nResultsLabel;
            }
        }

        #endregion NResultsLabel

        #region MenuItems

        #region MI Copy

        /// <summary>
        /// The menu item properties expose the designer-created items as the standard WinForms
        /// type, so assembly code can reach them without the custom menu types.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem MenuItemCopy
        {
            get
            {
                return miCopy;
            }
        }

        #endregion MI Copy

        #region MI SelectAll

        internal System.Windows.Forms.ToolStripMenuItem MenuItemSelectAll
        {
            get
            {
                return miSelectAll;
            }
        }

        #endregion MI SelectAll

        #region MI Chart

        internal System.Windows.Forms.ToolStripMenuItem MenuItemDisplayChart
        {
            get
            {
                return miDisplayChart;
            }
        }

        #endregion MI Chart

        #region MI T&S Chart

        internal System.Windows.Forms.ToolStripMenuItem MenuItemDisplayTS
        {
            get
            {
                return miDisplayTS;
            }
        }

        #endregion MI T&S Chart

        #region MI CSpec Chart

        internal System.Windows.Forms.ToolStripMenuItem MenuItemDisplayCSpec
        {
            get
            {
                return miDisplayCSpec;
            }
        }

        #endregion MI CSpec Chart

        #region MI Spread Pyramid Chart

        internal System.Windows.Forms.ToolStripMenuItem MenuItemDisplaySpreadPyramid
        {
            get
            {
                return miDisplaySpreadPyramid;
            }
        }

        #endregion MI Spread Pyramid Chart

        #region MI Caption

        /// <summary>
        /// The caption item shows the selected symbol name. updatePopupMenu fills it in and hides
        /// it when nothing is selected.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem MenuItemCaption
        {
            get
            {
                return miCaption;
            }
        }

        #endregion MI Caption
        #endregion MenuItems

        #region SearchInProgress

        /// <summary>
        /// No separate flag exists: the progress bar's visibility is the state. The designer
        /// creates the bar hidden but already running and perpetual, so setting true just shows the
        /// animation.
        /// </summary>
        internal bool SearchInProgress
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _progressBar.Visible;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                _progressBar.Visible = value;
            }
        }

        #endregion SearchInProgress

        #region SelectedQuareviaSymbolName

        /// <summary>
        /// Returns an empty string instead of null when no single row is selected or the row has no
        /// symbol name.
        /// </summary>
        internal string SelectedQuareviaSymbolName
        {
            get
            {
                SymbolDataRow dataRow = getSelectedDataRow();
                if (dataRow == null)
                {
                    return string.Empty;
                }

                string symbol = dataRow.QuareviaSymbolName;

                return string.IsNullOrEmpty(symbol) ? string.Empty : symbol;
            }
        }

        #endregion SelectedQuareviaSymbolName
        #endregion Properties

        #region Constructors

        /// <summary>
        /// The designer sets EmptyForegroundText to null, so the default empty-grid message is
        /// assigned after InitializeComponent. The sorting manager needs the view that
        /// InitializeComponent creates.
        /// </summary>
        public SearchResultControl()
        {
            InitializeComponent();
            SymbolsGridView.EmptyForegroundText = Properties.Resources.EmptySymbolGrid;
            _sortingManager = new ResultSortingManager(SymbolsGridView);
        }

        #endregion Constructors

        #region Methods

        #region Layout

        #region InitializeLayout

        /// <summary>
        /// Only the first call takes effect. A later call with another manager is ignored and
        /// leaves the first manager in use. From then on, every Layout event of the view saves the
        /// grid layout through that manager.
        /// </summary>
        public void InitializeLayout(LayoutManager layoutManager)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(layoutManager, "layoutManager");
            if (!_layoutInitialized)
            {
                _layoutManager = layoutManager;
                SymbolsGridView.Layout += symbolsGridViewLayout;
                _layoutInitialized = true;
            }
        }

        #endregion InitializeLayout

        #endregion Layout

        #region SetSymbolSearchDataSource

        /// <summary>
        /// Required before Populate, UpdateSymbolColors or the context menu is used, since each of
        /// these checks that _dataSource is not null.
        /// </summary>
        public void SetSymbolSearchDataSource(SymbolSearchDataSource dataSource)
        {
            _dataSource = QUAREVIAUtils.EnsureArgumentNotNull(dataSource, "dataSource");
        }

        #endregion SetSymbolSearchDataSource

        #region Populate

        /// <summary>
        /// The steps must run in this order. UpdateSymbolColors(false) refreshes _colors first, so
        /// the format conditions built inside populateGridColumns use the current colours. The
        /// columns must exist before the table is bound and the saved layout is restored onto them.
        /// </summary>
        public void Populate(SearchCriteria searchCriteria, SymbolSearchResponse symbolSearchResponse)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(searchCriteria, "searchCriteria");
            QUAREVIAUtils.VerifyArgumentNotNull(symbolSearchResponse, "symbolSearchResponse");

            UpdateSymbolColors(false);

            DataTable dataTable = ClientBiz.CreateSymbolsDataTable(searchCriteria, symbolSearchResponse);

            // BeginUpdate holds the grid's redraws while columns, data and layout change. The
            // finally block ends the update even if a step throws, including the layout check.
            symbolsGridControl.BeginUpdate();
            try
            {
                populateGridColumns(dataTable);

                _sortingManager.ClearCacheAndAdjustColumns();
                symbolsGridControl.DataSource = dataTable;

                // This check sits inside the try block, so a failure still reaches EndUpdate.
                QUAREVIAUtils.Verify(_layoutInitialized, "Layout not initialized");
                _layoutManager.RestoreGridLayout();
            }
            finally
            {
                symbolsGridControl.EndUpdate();
            }

            // MoreData means the server returned only part of the matches, so a different pattern
            // is used. Both patterns get dataTable.Rows.Count. For example, 100 rows with more
            // available are shown with the "more" pattern.
            if (symbolSearchResponse.Status == SymbolSearchStatus.MoreData)
            {
                nResultsLabel.Text = string.Format(Properties.Resources.ResultMorePattern, dataTable.Rows.Count);
            }
            else
            {
                nResultsLabel.Text = string.Format(Properties.Resources.ResultEqualPattern, dataTable.Rows.Count);
            }
        }

        #endregion Populate

        #region Clear

        /// <summary>
        /// Unbinds the grid and blanks the count. It also puts back the default empty-grid message
        /// that SetControlSearchState may have replaced.
        /// </summary>
        public void Clear()
        {
            SymbolsGridView.EmptyForegroundText = Properties.Resources.EmptySymbolGrid;
            symbolsGridControl.DataSource = null;
            nResultsLabel.Text = string.Empty;
        }

        #endregion Clear

        #region SetControlSearchState

        /// <summary>
        /// Only changes the message the empty grid shows. Started keeps the current text, and
        /// values not listed are logged without touching the grid.
        /// </summary>
        public void SetControlSearchState(OperationState searchState)
        {
            switch (searchState)
            {
                case OperationState.Completed:
                    SymbolsGridView.EmptyForegroundText = Properties.Resources.NoMatchingResults;
                    break;
                case OperationState.Cancelled:
                    SymbolsGridView.EmptyForegroundText = Properties.Resources.SearchCancelled;
                    break;
                case OperationState.Failed:
                    SymbolsGridView.EmptyForegroundText = Properties.Resources.SearchFailed;
                    break;
                case OperationState.Started: 
                    break;
                default:
                    Log.Error("Unknown reported action: {0}", searchState);
                    break;
            }
        }

        #endregion SetControlSearchState

        #region UpdateSymbolColors

        /// <summary>
        /// Ignores an empty colour set and an unchanged one. With the flag false, as from Populate,
        /// the new colours are only stored for the next rebuild of the format conditions. With the
        /// flag true, the conditions are rebuilt at once if the exchange type column exists.
        /// </summary>
        public void UpdateSymbolColors(bool recreateExchangeFormatConditions)
        {
            QUAREVIAUtils.VerifyNotNull(_dataSource, "Symbol search data source is null.");
            SymbolColors colors = _dataSource.GetSymbolSearchColors();
            if (!object.Equals(colors, SymbolColors.Empty) && !object.Equals(colors, _colors))
            {
                _colors = colors;
                if (recreateExchangeFormatConditions)
                {
                    GridColumn gridColumn = SymbolsGridView.Columns["ExchangeType"];
                    if (gridColumn != null)
                    {
                        recreateExchangeTypeFormatConditions(gridColumn);
                    }
                }
            }
        }

        #endregion UpdateSymbolColors

        #region populateGridColumns

        /// <summary>
        /// Rebuilds every column from the table. Each table column must be a SymbolDataColumn,
        /// because the foreach casts every entry. Columns not marked Visible are skipped.
        /// </summary>
        private void populateGridColumns(DataTable dataTable)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(dataTable, "dataTable");

            SymbolsGridView.Columns.Clear();

            // Counts only shown columns, so their display order has no gaps. Example: A visible,
            // ExchangeType, B not visible, C visible gives A index 0 and C index 1.
            int visibleIndex = 0;
            foreach (SymbolDataColumn col in dataTable.Columns)
            {
                if (!col.Visible)
                {
                    continue;
                }

                GridColumn gridColumn = SymbolsGridView.Columns.AddField(col.ColumnName);

                // The exchange type column is added so format conditions can read its value per
                // row. It is kept out of view and out of the customization form.
                if (ClientBiz.ColumnNameComparer.Equals(col.ColumnName, "ExchangeType"))
                {
                    // Hide exchange type column
                    gridColumn.Visible = false;
                    gridColumn.OptionsColumn.ShowInCustomizationForm = false;

                    recreateExchangeTypeFormatConditions(gridColumn);
                }
                else
                {
                    gridColumn.Caption = col.Caption;
                    gridColumn.Width = col.DefaultWidth;
                    gridColumn.VisibleIndex = visibleIndex++;
                    gridColumn.OptionsColumn.AllowSort = DefaultBoolean.True;

                    // Columns that highlight the search term share the single tokened editor.
                    if (col.IsSearchTermHighlighted)
                    {
                        gridColumn.ColumnEdit = getTokenedColumnEditor();
                    }
                }
            }
        }

        #endregion populateGridColumns
        #region recreateExchangeTypeFormatConditions

        /// <summary>
        /// Clears every format condition on the view before adding three: delayed, end-of-day and
        /// not enabled (None). Rows of any other exchange type keep the default appearance. The
        /// current _colors are used, so call this after _colors is updated.
        /// </summary>
        private void recreateExchangeTypeFormatConditions(GridColumn gridColumn)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(gridColumn, "gridColumn");

            SymbolsGridView.FormatConditions.Clear();

            SymbolsGridView.FormatConditions.Add(createExchangeTypeFormatCondition(
                SymbolSearchClientExchangeType.Delayed, gridColumn, _colors.DelayedQuotesBackgroundColor, _colors.DelayedQuotesTextColor));
            SymbolsGridView.FormatConditions.Add(createExchangeTypeFormatCondition(
                SymbolSearchClientExchangeType.EndOfDayDataEnabled, gridColumn, _colors.EndOfDayQuotesBackgroundColor, _colors.EndOfDayQuotesTextColor));
            SymbolsGridView.FormatConditions.Add(createExchangeTypeFormatCondition(
                SymbolSearchClientExchangeType.None, gridColumn, _colors.SymbolNotFoundBackgroundColor, _colors.SymbolNotFoundTextColor));
        }

        #endregion recreateExchangeTypeFormatConditions
        #region createExchangeTypeFormatCondition

        /// <summary>
        /// Matches rows whose hidden exchange type column equals exchangeType and recolours the
        /// whole row. Both Use flags are set so the condition's colours override the view's
        /// defaults.
        /// </summary>
        private static StyleFormatCondition createExchangeTypeFormatCondition(
            SymbolSearchClientExchangeType exchangeType, GridColumn gridColumn, Color backColor, Color foreColor)
        {
            StyleFormatCondition condition =
                new StyleFormatCondition
                {
                    // Exchange column will be hidden and next settings will cause whole row format change by its value
                    Column = gridColumn,
                    ApplyToRow = true
                };

            condition.Condition = FormatConditionEnum.Equal;
            condition.Value1 = exchangeType;

            condition.Appearance.BackColor = backColor;
            condition.Appearance.ForeColor = foreColor;
            condition.Appearance.Options.UseBackColor = true;
            condition.Appearance.Options.UseForeColor = true;

            return condition;
        }

        #endregion createExchangeTypeFormatCondition

        #region getTokenedColumnEditor

        /// <summary>
        /// Created lazily on first use and then reused for the life of the process.
        /// </summary>
        private static RepositoryItem getTokenedColumnEditor()
        {
            if (_tokenedColumnEditor == null)
            {
                _tokenedColumnEditor = new RepositoryItemTokenedTextEdit();
            }

            return _tokenedColumnEditor;
        }

        #endregion getTokenedColumnEditor

        #region getCellSuperToolTip

        /// <summary>
        /// Returns null when the handle does not map to a SymbolDataRow, and the tooltip handler
        /// then shows nothing. Symbol name, extended description, exchange and CSpec type each get
        /// a line only when non-empty. Volume is appended last without a trailing newline. An
        /// italic hint for the exchange type follows as a second item when one exists.
        /// </summary>
        private SuperToolTip getCellSuperToolTip(int rowHandle)
        {
            SymbolDataRow row = SymbolsGridView.GetDataRow(rowHandle) as SymbolDataRow;
            if (row != null)
            {
                SuperToolTip superTip = new SuperToolTip();
                StringBuilder builder = new StringBuilder();
                if (!string.IsNullOrEmpty(row.QuareviaSymbolName))
                {
                    builder.AppendLine(row.QuareviaSymbolName);
                }
                
                if(!string.IsNullOrEmpty(row.ExtendedDescription))
                {
                    builder.AppendLine(row.ExtendedDescription);
                }

                if (!string.IsNullOrEmpty(row.ExchangeName))
                {
                    builder.AppendLine(row.ExchangeName);
                }
                if (!string.IsNullOrEmpty(row.CSpecType))
                {
                    builder.AppendLine(row.CSpecType);
                }

                builder.AppendFormat("{0}", row.Volume);
                // The fonts are derived from the control's own font, so the tooltip follows the
                // control's font apart from the style.
                ToolTipItem commonItem = new ToolTipItem
                {
                    Font = new Font(Font, FontStyle.Regular),
                    Text = builder.ToString()
                };

                if (!string.IsNullOrEmpty(commonItem.Text))
                {
                    superTip.Items.Add(commonItem);
                }

                string hintText = getExchangeTypeHintText(row.ExchangeType);
                if (!string.IsNullOrEmpty(hintText))
                {
                    ToolTipItem hintItem = new ToolTipItem
                    {
                        Font = new Font(Font, FontStyle.Italic),
                        Text = hintText
                    };

                    if (!string.IsNullOrEmpty(hintItem.Text))
                    {
                        superTip.Items.Add(hintItem);
                    }
                }

                return superTip;
            }

            return null;
        }

        #endregion getCellSuperToolTip
        #region getExchangeTypeHintText

        /// <summary>
        /// Maps the three coloured exchange types to their hint text. Any other type returns an
        /// empty string, which makes getCellSuperToolTip leave out the hint item.
        /// </summary>
        private static string getExchangeTypeHintText(SymbolSearchClientExchangeType exchangeType)
        {
            switch (exchangeType)
            {
                case SymbolSearchClientExchangeType.None:
                    return Properties.Resources.NotEnabledDataToolitpText;
                case SymbolSearchClientExchangeType.Delayed:
                    return Properties.Resources.DelayedDataToolitpText;
                case SymbolSearchClientExchangeType.EndOfDayDataEnabled:
                    return Properties.Resources.EndOfDayDataEnabledDataToolitpText;
                default:
                    return string.Empty;
            }
        }

        #endregion getExchangeTypeHintText

        #region getSelectedDataRow

        /// <summary>
        /// Returns null for zero or several selected rows. Every single-symbol action and the menu
        /// caption therefore need exactly one selected row.
        /// </summary>
        private SymbolDataRow getSelectedDataRow()
        {
            int[] indexes = SymbolsGridView.GetSelectedRows();
            if (indexes.Length != 1)
            {
                return null;
            }

            return SymbolsGridView.GetDataRow(indexes[0]) as SymbolDataRow;
        }

        #endregion getSelectedDataRow

        #region updatePopupMenu

        /// <summary>
        /// Runs each time the context menu opens. The four display items' Enabled state needs
        /// exactly one selected row whose exchange is not None, and also the matching feature flag
        /// from the data source.
        /// </summary>
        private void updatePopupMenu()
        {
            QUAREVIAUtils.VerifyNotNull(_dataSource, "Symbol search data source is null.");

            SymbolDataRow dataRow = getSelectedDataRow();

            bool isObjectSelected = dataRow != null;
            bool isExchangeEnabled = isObjectSelected && SearchResultControl.isExchangeEnabled(dataRow.ExchangeType);
            bool onlyEnabledMode = _dataSource.IsShowOnlyEnabledMode();
            bool allowChart = _dataSource.IsChartEnabled();
            bool allowCspec = _dataSource.IsDisplayCSpecButtonEnabled();
            bool allowTs = _dataSource.IsTimeAndSalesEnabled();
            bool allowSpreadPyramid = _dataSource.IsSpreadMatrixEnabled();

            // When nothing is selected the caption keeps its previous text, but the next statement
            // hides it anyway.
            if (isObjectSelected)
            {
                miCaption.Text = dataRow.QuareviaSymbolName;
            }

            // Update Visibility and Enabled properties
            miCaption.Visible = isObjectSelected && !string.IsNullOrEmpty(miCaption.Text);

            // Copy depends on the selected row count, not on getSelectedDataRow, so it stays
            // enabled when several rows are selected.
            miCopy.Enabled = SymbolsGridView.SelectedRowsCount > 0;
            miSelectAll.Enabled = !SymbolsGridView.IsEmpty;

            // Visibility only hides items in show-only-enabled mode. Example: with that mode on
            // and charts off, the chart item is hidden. With the mode off and charts off, it is
            // shown but disabled.
            miDisplayChart.Visible = !onlyEnabledMode || allowChart;
            miDisplayCSpec.Visible = !onlyEnabledMode || allowCspec;
            miDisplayTS.Visible = !onlyEnabledMode || allowTs;
            miDisplaySpreadPyramid.Visible = !onlyEnabledMode || allowSpreadPyramid;

            miDisplayChart.Enabled = isExchangeEnabled && allowChart;
            miDisplayCSpec.Enabled = isExchangeEnabled && allowCspec;
            miDisplayTS.Enabled = isExchangeEnabled && allowTs;
            miDisplaySpreadPyramid.Enabled = isExchangeEnabled && allowSpreadPyramid;
        }

        #endregion updatePopupMenu

        #region isExchangeEnabled

        /// <summary>
        /// Only None counts as disabled. Delayed and end-of-day data are both treated as enabled.
        /// </summary>
        private static bool isExchangeEnabled(SymbolSearchClientExchangeType exchangeType)
        {
            return exchangeType != SymbolSearchClientExchangeType.None;
        }

        #endregion isExchangeEnabled

        #region handleSymbolListCommand

        /// <summary>
        /// Copy and select-all act on the grid directly. The display and double-click commands go
        /// through OnUserCommand's validation. Any other value fails the Verify check.
        /// </summary>
        private void handleSymbolListCommand(SymbolListCommand command)
        {
            switch (command)
            {
                case SymbolListCommand.CopySelection:
                    SymbolsGridView.CopyToClipboard();
                    break;
                case SymbolListCommand.SelectAll:
                    SymbolsGridView.SelectAll();
                    break;
                case SymbolListCommand.DisplayChart:
                case SymbolListCommand.DisplayCSpec:
                case SymbolListCommand.DisplayTS:
                case SymbolListCommand.DisplaySpreadPyramid:
                case SymbolListCommand.PreferredActionOnDblClickOnSymbol:
                    OnUserCommand(command);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Unknown symbol list command: {0}", command);
                    break;
            }
        }

        #endregion handleSymbolListCommand
        #endregion Methods

        #region SymbolsGridView Event Handlers

        #region symbolsGridViewLayout

        /// <summary>
        /// Saves on every Layout event of the view, so column moves, resizes and sorts are kept
        /// through _layoutManager.
        /// </summary>
        private void symbolsGridViewLayout(object sender, EventArgs e)
        {
            _layoutManager.SaveGridLayout();
        }

        #endregion symbolsGridViewLayout

        #endregion SymbolsGridView Event Handlers

        #region gridToolTipController Event Handlers

        #region gridToolTipController_GetActiveObjectInfo

        /// <summary>
        /// Builds a tooltip only when the pointer is over a data cell of this grid. The
        /// CellToolTipInfo key holds the row and the column, so moving to another cell gives a new
        /// tooltip object.
        /// </summary>
        private void gridToolTipControllerGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if (e.SelectedControl != symbolsGridControl)
            {
                return;
            }

            ToolTipControlInfo ttInfo = null;

            try
            {
                GridHitInfo info = SymbolsGridView.CalcHitInfo(e.ControlMousePosition);
                if (info.HitTest == GridHitTest.RowCell)
                {
                    CellToolTipInfo cellInfo = new CellToolTipInfo(info.RowHandle, info.Column, null);
                    SuperToolTip superTip = getCellSuperToolTip(info.RowHandle);
                    if (superTip != null)
                    {
                        ttInfo = new ToolTipControlInfo(cellInfo, string.Empty);
                        ttInfo.SuperTip = superTip;
                        ttInfo.Interval = TOOLTIP_DISPLAYED_INTERVAL;
                    }
                }
            }
            finally
            {
                e.Info = ttInfo;
            }
        }

        #endregion gridToolTipController_GetActiveObjectInfo

        #endregion gridToolTipController Event Handlers

        #region gridContextMenuStrip Event Handlers

        #region gridContextMenuStrip_Opening

        /// <summary>
        /// Refreshes the items just before the menu appears, so they reflect the selection at the
        /// moment of the right-click.
        /// </summary>
        private void gridContextMenuStripOpening(object sender, CancelEventArgs e)
        {
            updatePopupMenu();
        }

        #endregion gridContextMenuStrip_Opening

        #region miCopy_Click

        private void miCopyClick(object sender, EventArgs e)
        {
            handleSymbolListCommand(SymbolListCommand.CopySelection);
        }

        #endregion miCopy_Click

        #region miSelectAll_Click

        private void miSelectAllClick(object sender, EventArgs e)
        {
            handleSymbolListCommand(SymbolListCommand.SelectAll);
        }

        #endregion miSelectAll_Click

        #region miDisplayChart_Click

        private void miDisplayChart_Click(object sender, EventArgs e)
        {
            handleSymbolListCommand(SymbolListCommand.DisplayChart);
        }

        #endregion miDisplayChart_Click

        #region miDisplayCSpec_Click

        private void miDisplayCSpecClick(object sender, EventArgs e)
        {
            handleSymbolListCommand(SymbolListCommand.DisplayCSpec);
        }

        #endregion miDisplayCSpec_Click

        #region miDisplayTS_Click

        private void miDisplayTsClick(object sender, EventArgs e)
        {
            handleSymbolListCommand(SymbolListCommand.DisplayTS);
        }

        #endregion miDisplayTS_Click

        #region miDisplaySpreadPyramid_Click

        private void miDisplaySpreadPyramidClick(object sender, EventArgs e)
        {
            handleSymbolListCommand(SymbolListCommand.DisplaySpreadPyramid);
        }

        #endregion miDisplaySpreadPyramid_Click
        #endregion gridContextMenuStrip Event Handlers

        #region symbolsGridView Event Handlers

        #region symbolsGridViewDoubleClick

        /// <summary>
        /// DoubleClick gives no coordinates, so the current cursor position is converted to grid
        /// client coordinates and hit-tested. Only double-clicks on a data cell or a row indicator
        /// trigger the preferred action, while headers and empty space are ignored.
        /// </summary>
        private void symbolsGridViewDoubleClick(object sender, EventArgs e)
        {
            GridHitInfo hitInfo = SymbolsGridView.CalcHitInfo(symbolsGridControl.PointToClient(Cursor.Position));
            if (hitInfo.HitTest == GridHitTest.RowCell || hitInfo.HitTest == GridHitTest.RowIndicator)
            {
                handleSymbolListCommand(SymbolListCommand.PreferredActionOnDblClickOnSymbol);
            }
        }

        #endregion symbolsGridViewDoubleClick

        #endregion symbolsGridView Event Handlers
    }
}
