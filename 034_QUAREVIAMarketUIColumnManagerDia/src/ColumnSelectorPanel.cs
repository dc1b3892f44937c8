/*
 * Shows the column items of an IColumnSelector model in a multi-select grid under a filter text
 * box, and reports which enabled columns the user picks. SetColumnSelector subscribes to the
 * model; each collection notification is routed through a call suspender to fillColumnList, which
 * rebuilds the _gridItems list and restores view state and scroll position by column type id.
 * Typing in the filter box passes the text to the model, then re-filters the existing rows in
 * place while the rebuild is held suspended. Selection changes, Enter and double clicks become
 * events for the owner, and a hover tool-tip describes the row under the cursor. Rows without the
 * Enabled flag stay listed but grayed, and are left out of every returned column list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors.HtmlLabel;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Framework.UI.Controls.ToolTip.CustomControls;
using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.Types;

using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.UI.ColumnManagerDialog.Properties;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem;

namespace QUAREVIA.Market.UI.ColumnManagerDialog
{
  /// <summary>
  /// Panel for selecting columns.
  /// </summary>
  internal class ColumnSelectorPanel : UserControl
  {
    #region Constants

    /// <summary>
    /// Upper bound checked by canAddColumns; since a list Count is an int it can never exceed
    /// Int32.MaxValue, so in practice only the lower bound of one column matters. The same constant
    /// also serves as the tool-tip Duration.
    /// </summary>
    private const int MAXIMUM_NUMBER_OF_COLUMNS_TO_ADD = Int32.MaxValue;

    /// <summary>
    /// Manifest resource name of the button icon, loaded from this class's own assembly in
    /// initializeFilterDrawerButton.
    /// </summary>
    private const string FILTER_DRAWER_ICON_RESOURCE =
        "QUAREVIA.Market.UI.ColumnManagerDialog.Resources.FilterIcon.png";

    /// <summary>
    /// Grid width used by GetMinimumSize, before the panel's horizontal margins are added.
    /// </summary>
    internal const int COLUMN_LIST_CONTROL_MINIMUM_WIDTH = 220;
    /// <summary>
    /// Grid height used by GetMinimumSize, before vertical margins and the filter text box height
    /// are added.
    /// </summary>
    internal const int COLUMN_LIST_CONTROL_MINIMUM_HEIGHT = 400;

    #endregion  // "Constants"

    #region Fields

    /// <summary>
    /// Current model; null until SetColumnSelector is called or after it is released, and in that
    /// state the filter box and grid are disabled.
    /// </summary>
    private IColumnSelector _columnSelector;

    /// <summary>
    /// Tool-tip for <see cref="_gridControl"/>.
    /// </summary>
    private SimpleToolTip _gridToolTip;
    /// <summary>
    /// Tool-tip controller for <see cref="_gridControl"/>.
    /// </summary>
    private ToolTipController _gridToolTipController;
    /// <summary>
    /// Holds the single custom item that wraps _tableControl; it is compared against and copied
    /// into the tool-tip content on each request, and its items are disposed on release.
    /// </summary>
    private ToolTipItemsCollection _tableToolTipItems;

    /// <summary>
    /// List of all grid items.
    /// </summary>
    private readonly List<GridItem> _gridItems = new List<GridItem>();

    /// <summary>
    /// Suspend call items about changes in the column selector column list.
    /// </summary>
    private readonly CallSuspender _columnListBoxItemSuspender = new CallSuspender(true);

    /// <summary>
    /// Describes if it's able to select columns.
    /// </summary>
    private bool _canSelectColumns;

    /// <summary>
    /// One table control reused for every tool-tip; its cells are rewritten on each content request
    /// rather than rebuilt.
    /// </summary>
    private readonly TableToolTipControl _tableControl = new TableToolTipControl();

    /// <summary>
    /// Indicates whether the filter drawer button is highlighted.
    /// </summary>
    private bool _isFilterDrawerButtonHighlighted;

    /// <summary>
    /// Kept so the getter can return it; the setter pushes it to the grid scroll bars and the
    /// filter drawer button.
    /// </summary>
    private AppearanceStyle _buttonStyle;

    private IContainer components;
    private TableLayoutPanel _layoutPanel;
    private TextEntryFieldClearMark _filterTextBox;
    private GridControl _gridControl;
    private ThemedBandedGridViewBase _gridView;
    private DevExpress.XtraGrid.Views.BandedGrid.GridBand _gridBand;
    private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn _descriptionColumn;
    private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn _idColumn;
    private RepositoryItemInTableHtmlLabel _repositoryItemHtmlLabel;
    private ToggleButton _filterDrawerButton;

    #endregion  // "Fields"

    #region Default Tool Tip Styles

    /// <summary>
    /// Static, so these fonts and the brush below are shared by all panel instances.
    /// </summary>
    private static readonly Font DefaultNormalTextFont = new Font("Tahoma", 8.25f);

    private static readonly Font DefaultBoldTextFont = new Font("Tahoma", 8.25f, FontStyle.Bold);

    private static readonly Font DefaultNoData = new Font("Tahoma", 12, FontStyle.Bold);
    /// <summary>
    /// Brush and format for the message drawn when the grid has no rows.
    /// </summary>
    private static readonly Brush DefaultNoDataBrush = new SolidBrush(DefaultColors.TEXT_GLOBAL_COLOR_DISABLED);

    /// <summary>
    /// Centres the message both ways on a single line and trims overflow with an ellipsis.
    /// </summary>
    private static readonly StringFormat DefaultNoDataStringFormat = new StringFormat(StringFormat.GenericDefault)
    { Trimming = StringTrimming.EllipsisCharacter, LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };

    #endregion  // "Default Tool Tip Styles"

    /// <summary>
    /// Public constructor.
    /// </summary>
    public ColumnSelectorPanel()
    {
      // Must run first, since every child control used below is created there.
      InitializeComponent();

      // Loads the icon and applies the initial, unhighlighted colors.
      initializeFilterDrawerButton();

      _filterTextBox.InitialText = Resources.FilterTextBoxWatermark;

      // The grid is bound to a plain list, so later edits to _gridItems only show after EndUpdate
      // or RefreshData.
      _gridControl.DataSource = _gridItems;

      // No model is set yet, so this leaves the filter box and grid disabled.
      updateEnabledState();
      initializeGridToolTipController();

      applyAppearance();
    }

    #region Properties

    /// <summary>
    /// Occurs when ability of user to add columns is changed.
    /// </summary>
    [Browsable(true)]
    [Category("Misc")]
    [Description("Occurs when ability of user to add columns is changed.")]
    public event EventHandler<EventArgs> AddColumnsEnabledStateChanged;

    /// <summary>
    /// Occurs when user requests to add selected columns.
    /// </summary>
    [Browsable(true)]
    [Category("Misc")]
    [Description("Occurs when user requests to add selected columns.")]
    public event EventHandler<EventArgs> AddSelectedColumnsRequested;

    /// <summary>
    /// Occurs when user double clicks a column.
    /// </summary>
    [Browsable(true)]
    [Category("Misc")]
    [Description("Occurs when user double clicks a column.")]
    public event EventHandler<DataEventArgs<IColumnItem>> ColumnDoubleClick;

    /// <summary>
    /// Occurs when pressed state of filter drawer button is changed.
    /// </summary>
    [Browsable(true)]
    [Category("Misc")]
    [Description("Occurs when pressed state of filter drawer button is changed.")]
    public event EventHandler FilterDrawerButtonPressedStateChanged
    {
      // Handlers are attached straight to the toggle button's PressedChanged event rather than
      // being re-raised by the panel.
      add { _filterDrawerButton.PressedChanged += value; }
      remove { _filterDrawerButton.PressedChanged -= value; }
    }

    /// <summary>
    /// Describes if it's possible to add the selected columns.
    /// </summary>
    public bool CanAddSelectedColumns
    {
      get
      {
        // True only when at least one selected data row has an enabled column item; group or other
        // non-data row handles are skipped.
        return canAddColumns(
            getGridItems(
                _gridView.GetSelectedRows()));
      }
    }

    /// <summary>
    /// Indicates whether it is possible to add all columns.
    /// </summary>
    public bool CanAddAllColumns
    {
      get
      {
        // Checks every listed row, selected or not, for at least one enabled item.
        return canAddColumns(_gridItems);
      }
    }

    /// <summary>
    /// Gets or sets ButtonStyle.
    /// </summary>
    public AppearanceStyle ButtonStyle
    {
      get
      {
        return _buttonStyle;
      }
      set
      {
        _buttonStyle = value;
        // Applied at once, so a style set after construction takes effect immediately.
        applyButtonStyle();
      }
    }

    /// <summary>
    /// Indicates whether the filter drawer button is pressed.
    /// </summary>
    public bool IsFilterDrawerButtonPressed
    {
      get
      {
        return _filterDrawerButton.IsPressed;
      }
      set
      {
        // Sets the pressed state directly; any PressedChanged subscribers are notified through the
        // forwarded event.
        _filterDrawerButton.IsPressed = value;
      }
    }

    /// <summary>
    /// Indicates whether the filter drawer button is highlighted.
    /// </summary>
    public bool IsFilterDrawerButtonHighlighted
    {
      get { return _isFilterDrawerButtonHighlighted; }
      set
      {
        // Skips the recolor when nothing changed.
        if (_isFilterDrawerButtonHighlighted == value)
          return;

        _isFilterDrawerButtonHighlighted = value;
        updateFilterDrawerButtonColors();
      }
    }

    /// <summary>
    /// Indicates whether the filter drawer button is visible.
    /// </summary>
    public bool IsFilterDrawerButtonVisible
    {
      get { return _filterDrawerButton.Visible; }
      set { _filterDrawerButton.Visible = value; }
    }

    /// <summary>
    /// Describes if it's able to select columns.
    /// </summary>
    public bool CanSelectColumns
    {
      get { return _canSelectColumns; }
      set
      {
        // The guard avoids re-running updateEnabledState for an unchanged value.
        if (_canSelectColumns == value)
          return;

        _canSelectColumns = value;
        // Controls are enabled only when this flag is true and a model is also set.
        updateEnabledState();
      }
    }

    #endregion // "Properties"

    /// <summary>
    /// Adds the panel margins and the grid's top margin plus the filter box height to the fixed
    /// grid minimum. With the designer margins of 2 and a 21-pixel text box, the result is 220 + 2
    /// + 2 = 224 wide and 400 + 2 + 2 + 2 + 21 = 427 high.
    /// </summary>
    public Size GetMinimumSize()
    {
      return new Size(COLUMN_LIST_CONTROL_MINIMUM_WIDTH + Margin.Left + Margin.Right,
                      COLUMN_LIST_CONTROL_MINIMUM_HEIGHT + Margin.Bottom + Margin.Top + _gridControl.Margin.Top + _filterTextBox.Height);
    }

    /// <summary>
    /// Sets column selector model.
    /// </summary>
    /// <param name="columnSelector">Column selector model.</param>
    public void SetColumnSelector(IColumnSelector columnSelector)
    {
      // Passing the current model again does nothing, so no duplicate subscriptions are made.
      if (_columnSelector == columnSelector)
        return;

      // Unsubscribes from the old model first; this also nulls the field, which the assignment
      // below then replaces.
      releaseColumnSelector();

      _columnSelector = columnSelector;

      // Fills the list before subscribing; a null model leaves the list empty. Filling also raises
      // AddColumnsEnabledStateChanged.
      fillColumnList();
      subscribeToColumnSelector();

      // Re-enables or disables the controls to match whether a model is now present.
      updateEnabledState();
    }

    /// <summary>
    /// Gets all of the columns, or selected only.
    /// </summary>
    /// <param name="toGetOnlySelected">Set to <b>True</b> to get only selected; otherwise to get all of the columns.</param>
    public IEnumerable<IColumnItem> GetColumns(bool toGetOnlySelected)
    {
      // Both branches drop items whose state lacks the Enabled flag, so the result may be shorter
      // than the visible row count.
      if (!toGetOnlySelected)
        return getEnabledItemsColumnTypes(_gridItems);

      // Row handles of the current selection; non-data handles are filtered out by getGridItems.
      IEnumerable<int> selectedItems = _gridView.GetSelectedRows();
      return getEnabledItemsColumnTypes(getGridItems(selectedItems));

    }

    /// <summary>
    /// Deselects all columns.
    /// </summary>
    public void ResetSelectedColumns()
    {
      // Selection changes raised by the grid here reach onGridViewSelectionChanged, which
      // re-announces the add state.
      _gridView.ClearSelection();
    }

    /// <summary>
    /// Focuses filter text box.
    /// </summary>
    public void FocusFilterTextBox()
    {
      _filterTextBox.Focus();
    }
    #region UserControl override methods

    /// <summary>
    /// Overrides the <see cref="M:System.Windows.Forms.Control.OnFontChanged(EventArgs)" /> method.
    /// </summary>
    /// <param name="e">Event.</param>
    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);

      // The first layout column is resized to the new text box height so the drawer button stays
      // square beside it.
      _layoutPanel.SuspendLayout();

      _filterTextBox.Font = Font;
      // Width is the text box height plus the button's horizontal margin; with a 21-pixel box and
      // the designer margin of 2 on the right, that is 23.
      _layoutPanel.ColumnStyles[0] =
        new ColumnStyle(SizeType.Absolute, _filterTextBox.Height + _filterDrawerButton.Margin.Horizontal);

      _layoutPanel.ResumeLayout();

      // Batches the font change across all of the view's appearance objects into one update.
      _gridView.Appearance.BeginUpdate();

      foreach (DevExpress.Utils.AppearanceObject itemAppearance in _gridView.Appearance)
      {
        itemAppearance.Font = Font;
      }

      _gridView.Appearance.EndUpdate();
    }

    #endregion  // "UserControl override methods"

    #region Private methods

    private void applyButtonStyle()
    {
      // The same style drives the grid scroll bars and the filter drawer button.
      _gridView.ScrollBarStyle.Appearance = _buttonStyle;
      _filterDrawerButton.Appearance = _buttonStyle;
    }

    /// <summary>
    /// Initializes the filter drawer button.
    /// </summary>
    private void initializeFilterDrawerButton()
    {
      _filterDrawerButton.Image =
          ResourceUtils.CreateImageFromResource(FILTER_DRAWER_ICON_RESOURCE, typeof(ColumnSelectorPanel).Assembly);

      _filterDrawerButton.ImageAlign = ContentAlignment.MiddleCenter;

      updateFilterDrawerButtonColors();
    }

    /// <summary>
    /// Lazily maps row handles to bound items, skipping handles that are not data rows; it reads
    /// the view when enumerated, not when called.
    /// </summary>
    private IEnumerable<GridItem> getGridItems(IEnumerable<int> rowHandles)
    {
      foreach (int rowHandle in rowHandles)
      {
        if (!_gridView.IsDataRow(rowHandle))
          continue;

        yield return (GridItem)_gridView.GetRow(rowHandle);
      }
    }

    /// <summary>
    /// Gets enabled columns.
    /// </summary>
    /// <param name="items">Grid items</param>
    /// <returns>Column list.</returns>
    private static IList<IColumnItem> getEnabledItemsColumnTypes(IEnumerable<GridItem> items)
    {
      // Builds a new list from the bound items' column items, keeping their order.
      var result = new List<IColumnItem>();

      foreach (var item in items)
      {
        // The Enabled bit must be set; other state bits are ignored.
        if ((item.ColumnItem.State & DialogItemStateFlags.Enabled) != DialogItemStateFlags.Enabled)
          continue;

        result.Add(item.ColumnItem);
      }

      return result;
    }

    private void applyAppearance()
    {
      // The default and XP look-and-feel are turned off so the flat style and the colors below are
      // the ones used.
      _gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
      _gridControl.LookAndFeel.UseWindowsXPTheme = false;
      _gridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;

      _gridView.Appearance.BeginUpdate();

      _gridView.Appearance.Row.BackColor = DefaultColors.BACKGROUND_FLAT_COLOR_WHITE;
      _gridView.Appearance.Row.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR;

      _gridView.Appearance.SelectedRow.BackColor = DefaultColors.SELECTION_GLOBAL_COLOR_TEXTBACKGROUND;
      _gridView.Appearance.SelectedRow.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR_SELECTED;
      _gridView.Appearance.FocusedRow.BackColor = DefaultColors.SELECTION_GLOBAL_COLOR_TEXTBACKGROUND;
      _gridView.Appearance.FocusedRow.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR_SELECTED;
      // Colors used when the grid does not have focus, so a selection then reads as ordinary rows.
      _gridView.Appearance.HideSelectionRow.BackColor = DefaultColors.BACKGROUND_FLAT_COLOR;
      _gridView.Appearance.HideSelectionRow.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR;

      // The grid's own find panel is turned off; filtering goes only through the filter text box.
      _gridView.OptionsFind.AllowFindPanel = false;

      _gridView.Appearance.EndUpdate();
    }

    #region Column selector model methods

    /// <summary>
    /// Subscribes to the column selector model.
    /// </summary>
    private void subscribeToColumnSelector()
    {
      // A null model is allowed and simply gets no subscriptions.
      if (_columnSelector == null)
        return;

      // Replacement of the whole collection and completion of item operations both trigger the
      // same rebuild.
      _columnSelector.ColumnItems.CollectionReplaced += onColumnItemsCollectionChanged;
      _columnSelector.ColumnItems.ItemOperationCompleted += onColumnItemsCollectionChanged;
      // Only a redraw is needed for this change, since the message is painted in the empty-grid
      // foreground.
      _columnSelector.NoColumnItemsMessageChanged += onColumnSelectorNoColumnItemsMessageChanged;
    }

    /// <summary>
    /// Releases subscription of the column selector model.
    /// </summary>
    private void releaseColumnSelector()
    {
      if (_columnSelector == null)
        return;

      _columnSelector.ColumnItems.CollectionReplaced -= onColumnItemsCollectionChanged;
      _columnSelector.ColumnItems.ItemOperationCompleted -= onColumnItemsCollectionChanged;
      _columnSelector.NoColumnItemsMessageChanged -= onColumnSelectorNoColumnItemsMessageChanged;

      // Clearing the field here means later callers see no model until a new one is assigned.
      _columnSelector = null;
    }

    private void onColumnItemsCollectionChanged(object sender, EventArgs e)
    {
      // The rebuild goes through the suspender rather than being called directly, so applyFilter
      // can hold it suspended while the model filters.
      _columnListBoxItemSuspender.Call(fillColumnList);
    }

    private void onColumnSelectorNoColumnItemsMessageChanged(object sender, EventArgs e)
    {
      // Forces onGridViewCustomDrawEmptyForeground to repaint with the new message.
      _gridView.Invalidate();
    }

    /// <summary>
    /// Performs fill of the column list from the column selector model.
    /// </summary>
    private void fillColumnList()
    {
      // Snapshot of the enabled columns and top row taken before the list is cleared, used
      // afterwards to restore the scroll position.
      var oldColumns = new List<IColumnItem>(GetColumns(false));

      int oldTopIndex = _gridView.TopRowIndex;
      // Saves and restores view state keyed by the ColumnItem.TypeId field, the same field bound
      // to the hidden id column, so it survives rebuilding the rows.
      var state = new GridViewState(_gridView, "ColumnItem.TypeId");

      try
      {
        _gridView.BeginUpdate();
        state.SaveState();

        // The list is cleared even without a model, leaving the grid empty.
        _gridItems.Clear();

        if (_columnSelector != null)
        {
          // The same filter words are applied to every new row, so a rebuild keeps the current
          // filter.
          IList<string> filterWords = _columnSelector.GetAppliedFilterWords();

          foreach (var item in _columnSelector.ColumnItems)
          {
            // Items without the Visible flag get no row at all, unlike disabled items, which are
            // listed but grayed.
            if ((item.State & DialogItemStateFlags.Visible) != DialogItemStateFlags.Visible)
              continue;

            var gridItem = new GridItem(item);
            gridItem.ApplyFilter(filterWords);

            _gridItems.Add(gridItem);
          }
        }
      }
      finally
      {
        // In finally so the view leaves update mode and state is restored even if reading the
        // model throws.
        _gridView.EndUpdate();
        state.RestoreState();

        // Scrolls to the nearest surviving column from the old top row rather than jumping back to
        // the start.
        _gridView.TopRowIndex =
            getRestoredTopIndexOfColumnListBox(getColumnTypeIds(oldColumns), oldTopIndex);
      }

      // Raised after every rebuild, since the set of addable columns may have changed.
      raiseAddColumnsEnabledStateChanged();
    }

    /// <summary>
    /// Indices here are positions in lists of enabled column type ids. Example: old list A,B,C,D
    /// with old top 2 (C) and new list A,D,E gives 1 (D, found searching forward); with new list
    /// A,B it gives 1 (B, found searching backward).
    /// </summary>
    private int getRestoredTopIndexOfColumnListBox(List<ColumnTypeId> oldColumnTypeIdList, int oldTopIndex)
    {
      // A top index outside the old list, including -1, falls back to the first row.
      if (oldTopIndex < 0 || oldTopIndex >= oldColumnTypeIdList.Count)
        return 0;

      var currentColumnTypeIdList = getColumnTypeIds(GetColumns(false));
      if (currentColumnTypeIdList.IsEmpty())
        return 0;

      // Searches forward from the old top item for the first one still present.
      for (int i = oldTopIndex; i < oldColumnTypeIdList.Count; i++)
      {
        var id = oldColumnTypeIdList[i];
        int index = currentColumnTypeIdList.IndexOf(id);
        if (index != -1)
          return index;
      }
      // Only if nothing after it survived, searches backward toward the start.
      for (int i = oldTopIndex - 1; i >= 0; i--)
      {
        var id = oldColumnTypeIdList[i];
        int index = currentColumnTypeIdList.IndexOf(id);
        if (index != -1)
          return index;
      }

      return 0;
    }

    private static List<ColumnTypeId> getColumnTypeIds(IEnumerable<IColumnItem> columnItems)
    {
      var result = new List<ColumnTypeId>();

      foreach (var item in columnItems)
        result.Add(item.TypeId);

      return result;
    }

    /// <summary>
    /// Applies filtering to the column list by words in the <paramref name="filterString" />.
    /// </summary>
    /// <param name="filterString">Filter string.</param>
    private void applyFilter(string filterString)
    {
      // While suspended, collection notifications raised by the model's ApplyFilter do not rebuild
      // the list through fillColumnList.
      using (_columnListBoxItemSuspender.Suspend())
      {
        if (_columnSelector != null)
          _columnSelector.ApplyFilter(filterString);
      }

      // Existing rows are updated in place with the words the model actually applied, then the
      // view is refreshed, instead of the whole list being rebuilt.
      if (_columnSelector != null)
      {
        var filterWords = _columnSelector.GetAppliedFilterWords();
        _gridItems.ForEach(item => item.ApplyFilter(filterWords));
      }

      _gridView.RefreshData();
    }

    private void onFilterTextBoxTextChanged(object sender, EventArgs e)
    {
      // Runs on every text change, so filtering follows each keystroke.
      applyFilter(_filterTextBox.Text);
    }

    private void onFilterTextBoxKeyDown(object sender, KeyEventArgs e)
    {
      // Only a plain Down key is handled; with modifiers it passes through to the text box.
      if (e.KeyData == Keys.Down)
      {
        // Marked handled only when focus actually moved to the grid.
        e.Handled = handleFilterTextBoxDownKey();
      }
    }

    /// <summary>
    /// Handles down key in the filter text box.
    /// </summary>
    /// <returns><c>true</c> if key was handled; otherwise <c>false</c>.</returns>
    private bool handleFilterTextBoxDownKey()
    {
      // if the grid is empty - ignore down key
      if (_gridView.RowCount == 0)
        return false;

      // The top visible row index is used as the row handle here, and nothing happens unless it
      // refers to a data row.
      if (!_gridView.IsDataRow(_gridView.TopRowIndex))
        return false;

      int topRowHandle = _gridView.TopRowIndex;

      // Focus moves to the grid and the single top row becomes both focused and selected, dropping
      // any earlier multi-selection.
      _gridView.Focus();
      _gridView.ClearSelection();

      _gridView.FocusedRowHandle = topRowHandle;
      _gridView.SelectRow(topRowHandle);

      return true;
    }

    #endregion  // "Column selector model methods"

    #region Event handlers

    private void updateEnabledState()
    {
      // Skipped in the designer so controls stay editable there.
      if (DesignMode)
        return;

      // Both a model and the CanSelectColumns flag are required.
      bool enabled = _columnSelector != null && _canSelectColumns;
      _filterTextBox.Enabled = enabled;
      _gridControl.Enabled = enabled;
    }

    /// <summary>
    /// Checks whether the enabled columns of the given items can be added.
    /// </summary>
    private static bool canAddColumns(IEnumerable<GridItem> gridItems)
    {
      IList<IColumnItem> enabledColumns = getEnabledItemsColumnTypes(gridItems);
      // Needs at least one enabled column; an empty or all-disabled set returns false.
      return enabledColumns.Count > 0 && enabledColumns.Count <= MAXIMUM_NUMBER_OF_COLUMNS_TO_ADD;
    }

    private void onGridViewSelectionChanged(object sender, EventArgs e)
    {
      // Every selection change is announced, whether or not the add state actually changed;
      // subscribers query CanAddSelectedColumns themselves.
      raiseAddColumnsEnabledStateChanged();
    }

    private void onGridViewDoubleClick(object sender, EventArgs eventArgs)
    {
      // The current cursor position is hit-tested because the DoubleClick event carries no
      // location.
      var mousePosition = _gridControl.PointToClient(Control.MousePosition);

      var hitInfo = _gridView.CalcHitInfo(mousePosition);
      int rowHandle = _gridView.FocusedRowHandle;

      // Ignores double clicks on empty space, or on a cell that is not the focused row.
      if (!hitInfo.InRowCell || hitInfo.RowHandle != rowHandle)
        return;

      if (!_gridView.IsDataRow(rowHandle))
        return;

      var gridItem = (GridItem)_gridView.GetRow(rowHandle);
      // Double clicks on disabled items raise nothing.
      if ((gridItem.ColumnItem.State & DialogItemStateFlags.Enabled) != DialogItemStateFlags.Enabled)
        return;

      raiseColumnDoubleClick(gridItem.ColumnItem);
    }

    private void onGridViewMouseDown(object sender, MouseEventArgs e)
    {
      var hitInfo = _gridView.CalcHitInfo(e.Location);

      // Clicking outside any row cell, for example below the last row, clears the selection.
      if (!hitInfo.InRowCell)
        _gridView.ClearSelection();
    }

    private void onGridViewKeyDown(object sender, KeyEventArgs keyEventArgs)
    {
      // Enter always raises AddSelectedColumnsRequested; whether anything can be added is left to
      // the subscriber.
      if (keyEventArgs.KeyData == Keys.Return)
      {
        keyEventArgs.Handled = true;
        EventsHelper.InvokeEventHandler(AddSelectedColumnsRequested, this, EventArgs.Empty);
        return;
      }

      // Ctrl+C is swallowed so the grid does not process it.
      if (keyEventArgs.KeyCode == Keys.C && keyEventArgs.Control)
      {
        keyEventArgs.SuppressKeyPress = true;
        keyEventArgs.Handled = true;
        return;
      }
    }

    private void onGridViewRowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
    {
      int rowHandle = e.RowHandle;

      if (!_gridView.IsDataRow(rowHandle))
        return;

      var gridItem = (GridItem)_gridView.GetRow(rowHandle);

      if ((gridItem.ColumnItem.State & DialogItemStateFlags.Enabled) != DialogItemStateFlags.Enabled)
      {
        // Disabled items remain listed but are drawn in the disabled text color.
        e.Appearance.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR_DISABLED;
      }
    }

    private void onGridViewCustomDrawEmptyForeground(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
    {
      // With no model there is no message to draw.
      if (_columnSelector == null) return;
      string messageForNoColumns = _columnSelector.NoColumnItemsMessage;
      // The message is drawn only when the grid has no rows and the text is non-empty.
      if (!string.IsNullOrEmpty(messageForNoColumns))
      {
        e.Graphics.DrawString(messageForNoColumns,
                              DefaultNoData,
                              DefaultNoDataBrush,
                              e.Bounds,
                              DefaultNoDataStringFormat);
      }
    }

    #endregion  // "Event handlers"

    #region Raise events

    private void raiseAddColumnsEnabledStateChanged()
    {
      EventsHelper.InvokeEventHandler(AddColumnsEnabledStateChanged, this, EventArgs.Empty);
    }

    /// <summary>
    /// Wraps the enabled item that was double clicked in the event arguments.
    /// </summary>
    private void raiseColumnDoubleClick(IColumnItem columnTypeId)
    {
      EventsHelper.InvokeEventHandler(
          ColumnDoubleClick, this, new DataEventArgs<IColumnItem>(columnTypeId));
    }

    #endregion  // "Raise events"

    #region Private tool-tip methods

    /// <summary>
    /// Initializes tool-tip controller.
    /// </summary>
    private void initializeGridToolTipController()
    {
      // In the designer no tool-tip is created; releaseGridToolTipController then sees a null
      // controller and does nothing.
      if (DesignMode)
        return;

      _gridToolTip = new SimpleToolTip();

      // Tips appear after a one-second hover; the duration borrows the Int32.MaxValue constant.
      _gridToolTipController =
          new ToolTipController(_gridControl, _gridToolTip)
          {
            IsToolTipTextUpdated = false,
            Delay = 1000, // 1 second delay
            Duration = MAXIMUM_NUMBER_OF_COLUMNS_TO_ADD
          };

      #region Construct custom tool-tip

      _tableControl.AutoSize = true;
      _tableControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;

      // A 2 by 2 auto-sized table: name and template text on the first row, description on the
      // second.
      _tableControl.SetTableDimensions(2, 2, new ColumnStyle(SizeType.AutoSize),
                                       new RowStyle(SizeType.AutoSize));

      _tableToolTipItems = new ToolTipItemsCollection
      {
        new CustomControlToolTipItem(_tableControl)
      };

      #endregion  // "Construct custom tool-tip"

      _gridToolTipController.ContentRequested += onGridToolTipControllerContentRequested;
      // Subscribes before Start so the first content request is handled.
      _gridToolTipController.Start();
    }

    /// <summary>
    /// Releases tool-tip controller.
    /// </summary>
    private void releaseGridToolTipController()
    {
      if (_gridToolTipController == null)
        return;

      _gridToolTipController.ContentRequested -= onGridToolTipControllerContentRequested;
      // Unsubscribed and stopped before disposal, then the controller, the tool-tip and the
      // wrapped table item are disposed in that order.
      _gridToolTipController.Stop();

      DisposeUtility.Dispose(ref _gridToolTipController);
      DisposeUtility.Dispose(ref _gridToolTip);

      _tableToolTipItems.DisposeItems();
    }

    /// <summary>
    /// Handles ContentRequest of tool-tip controller.
    /// </summary>
    private void onGridToolTipControllerContentRequested(object sender, ContentRequestedEventArgs e)
    {
      var hitInfo = _gridView.CalcHitInfo(e.CursorPosition);
      // Hovering outside a row cell cancels the tip.
      if (!hitInfo.InRowCell)
      {
        e.Cancel = true;
        return;
      }

      var columnItem = ((GridItem)_gridView.GetRow(hitInfo.RowHandle)).ColumnItem;

      // A custom name, when present, becomes the bold title. For example, custom name X gives
      // title X and second line "LongName template"; with no custom name the title is LongName and
      // the second line is the template formatted with Name alone.
      bool hasCustomName = !String.IsNullOrEmpty(columnItem.CustomName);
      string displayedName = hasCustomName ? columnItem.CustomName : columnItem.LongName;
      var templateNameText = String.Format(Resources.ColumnNameToolTipTemplate, columnItem.Name);
      if (hasCustomName)
        templateNameText = String.Format("{0} {1}", columnItem.LongName, templateNameText);

      setText(_tableControl.SetTextCell(0, 0), displayedName, DefaultBoldTextFont);
      setText(_tableControl.SetTextCell(1, 0), templateNameText, DefaultNormalTextFont);

      var descriptionItem = _tableControl.SetTextCell(0, 1);
      setText(descriptionItem, columnItem.Description, DefaultNormalTextFont);
      // Caps the description width at 285 pixels so long text wraps rather than widening the tip.
      descriptionItem.MaximumSize = new Size(285, descriptionItem.MaximumSize.Height);

      // The description cell at (0,1) spans both columns of the table.
      _tableControl.SetColumnSpan(0, 1, 2);

      // Content is replaced only when it differs from the single table item, since the table
      // itself is updated in place.
      if (!e.Content.AreContentsEqual(_tableToolTipItems))
        e.Content.SetRange(_tableToolTipItems.ToArray());

      e.Cancel = false;
    }

    /// <summary>
    /// Sets the <paramref name="text"/> and <paramref name="font"/> for <paramref name="item"/>.
    /// </summary>
    private static void setText(TextToolTipItem item, string text, Font font)
    {
      // Every cell shares auto size, left-middle alignment and the white gradient color scheme;
      // only text and font vary.
      item.AutoSize = true;
      item.TextAlign = ContentAlignment.MiddleLeft;
      item.Text = text;
      item.TextColorSchema = TextToolTipItem.ColorSchema.WhiteGradient;
      item.Font = font;
    }

    #endregion  // "Private tool-tip methods"

    #region Button helpers

    private void updateFilterDrawerButtonColors()
    {
      // Highlighting swaps in the toggle-down background color; otherwise the plain flat
      // background is used.
      Color flatBackground = _isFilterDrawerButtonHighlighted ? DefaultColors.BACKGROUND_FLAT_COLOR_DOWN_TOGGLE2 : DefaultColors.BACKGROUND_FLAT_COLOR;
      _filterDrawerButton.ApplyBackColors(flatBackground);

      // Pressed-with-hover colors are copied from the plain hover colors, so the button looks the
      // same under the mouse whether pressed or not.
      _filterDrawerButton.MouseOverPressedBackgroundColor = _filterDrawerButton.MouseOverBackgroundColor;
      _filterDrawerButton.MouseOverPressedBackgroundGradient = _filterDrawerButton.MouseOverBackgroundGradient;
      _filterDrawerButton.MouseOverPressedBackgroundDoubleGradient = _filterDrawerButton.MouseOverBackgroundDoubleGradient;
    }

    #endregion  // "Button helpers"
    #endregion  // "Private methods"

    #region Standard Component Code

    /// <summary>
    /// Disposes of the resources (other than memory) used by the
    /// <see cref="T:System.Windows.Forms.UserControl" />.
    /// </summary>
    /// <param name="disposing">
    /// Set to <b>true</b> to release both managed and unmanaged resources;
    /// <b>false</b> to release only unmanaged resources.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Drops model subscriptions and the tool-tip controller before the designer components are
        // disposed.
        releaseColumnSelector();
        releaseGridToolTipController();

        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the child controls.
    /// </summary>
    private void InitializeComponent()
    {
      _layoutPanel = new TableLayoutPanel();
      _filterTextBox = new TextEntryFieldClearMark();
      _gridControl = new GridControl();
      _gridView = new ThemedBandedGridViewBase();
      _descriptionColumn = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
      _idColumn = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
      _gridBand = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
      _repositoryItemHtmlLabel = new RepositoryItemInTableHtmlLabel();
      _filterDrawerButton = new ToggleButton();
      ((ISupportInitialize)_gridControl).BeginInit();
      ((ISupportInitialize)_gridView).BeginInit();
      ((ISupportInitialize)_repositoryItemHtmlLabel).BeginInit();
      _layoutPanel.SuspendLayout();
      SuspendLayout();

      // _layoutPanel
      _layoutPanel.ColumnCount = 2;
      _layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 21f));
      _layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
      _layoutPanel.Controls.Add(_filterDrawerButton, 0, 0);
      _layoutPanel.Controls.Add(_filterTextBox, 1, 0);
      _layoutPanel.Controls.Add(_gridControl, 0, 1);
      _layoutPanel.SetColumnSpan(_gridControl, 2);
      _layoutPanel.Dock = DockStyle.Fill;
      _layoutPanel.BackColor = Color.FromArgb(233, 233, 233);
      _layoutPanel.Location = new Point(0, 0);
      _layoutPanel.Margin = new Padding(0);
      _layoutPanel.Name = "_layoutPanel";
      _layoutPanel.RowCount = 2;
      _layoutPanel.RowStyles.Add(new RowStyle());
      _layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
      _layoutPanel.Size = new Size(250, 373);
      _layoutPanel.TabIndex = 0;

      // _gridControl
      _gridControl.Dock = DockStyle.Fill;
      _gridControl.Location = new Point(0, 0);
      _gridControl.MainView = _gridView;
      _gridControl.Name = "_gridControl";
      _gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { _repositoryItemHtmlLabel });
      _gridControl.Size = new Size(250, 350);
      _gridControl.Margin = new Padding(0, 2, 0, 0);
      _gridControl.TabIndex = 2;
      _gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { _gridView });
      _gridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      _gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
      _gridControl.MainView = _gridView;
      _gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { _repositoryItemHtmlLabel });
      _gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { _gridView });

      // _gridView
      _gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
      _gridView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] { _gridBand });
      _gridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] { _descriptionColumn, _idColumn });
      _gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
      _gridView.GridControl = _gridControl;
      _gridView.Name = "_gridView";
      _gridView.OptionsCustomization.AllowColumnMoving = false;
      _gridView.OptionsCustomization.AllowFilter = false;
      _gridView.OptionsCustomization.AllowGroup = false;
      _gridView.OptionsCustomization.AllowSort = false;
      _gridView.OptionsDetail.EnableMasterViewMode = false;
      _gridView.OptionsDetail.ShowDetailTabs = false;
      _gridView.OptionsDetail.SmartDetailExpand = false;
      _gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
      _gridView.OptionsSelection.MultiSelect = true;
      _gridView.OptionsView.ShowColumnHeaders = false;
      _gridView.OptionsView.ShowBands = false;
      _gridView.OptionsView.ShowDetailButtons = false;
      _gridView.OptionsView.ShowGroupPanel = false;
      _gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
      _gridView.OptionsView.ShowIndicator = false;
      _gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
      _gridView.OptionsNavigation.UseTabKey = false;
      _gridView.OptionsView.RowAutoHeight = true;
      _gridView.RowCellStyle += onGridViewRowCellStyle;
      _gridView.SelectionChanged += onGridViewSelectionChanged;
      _gridView.DoubleClick += onGridViewDoubleClick;
      _gridView.MouseDown += onGridViewMouseDown;
      _gridView.KeyDown += onGridViewKeyDown;
      _gridView.CustomDrawEmptyForeground += onGridViewCustomDrawEmptyForeground;

      // _gridBand
      _gridBand.Caption = "_gridBand";
      _gridBand.Name = "_gridBand";
      _gridBand.Visible = true;

      // _descriptionColumn
      _descriptionColumn.Caption = "Description";
      _descriptionColumn.FieldName = "Description";
      _descriptionColumn.ColumnEdit = _repositoryItemHtmlLabel;
      _descriptionColumn.Name = "_columnDescription";
      _descriptionColumn.OptionsColumn.AllowEdit = false;
      _descriptionColumn.OptionsColumn.ReadOnly = true;
      _descriptionColumn.Visible = true;
      _descriptionColumn.VisibleIndex = 0;
      _descriptionColumn.OwnerBand = _gridBand;

      // _idColumn
      _idColumn.Caption = "Id";
      _idColumn.FieldName = "ColumnItem.TypeId";
      _idColumn.Name = "_idColumn";
      _idColumn.Visible = false;
      _idColumn.OwnerBand = _gridBand;

      // _repositoryItemHtmlLabel
      _repositoryItemHtmlLabel.AutoHeight = true;
      _repositoryItemHtmlLabel.Name = "_repositoryItemHtmlLabel";

      // _filterTextBox
      _filterTextBox.BorderColor = Color.FromArgb(60, 60, 60);
      _filterTextBox.BorderShadowColor = Color.FromArgb(186, 187, 184);
      _filterTextBox.BorderStyle = BorderStyle.FixedSingle;
      _filterTextBox.Dock = DockStyle.Fill;
      _filterTextBox.FocusFrameColor = Color.FromArgb(186, 187, 184);
      _filterTextBox.Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
      _filterTextBox.MaxLength = 255;
      _filterTextBox.IsTabInputKey = false;
      _filterTextBox.Location = new Point(0, 0);
      _filterTextBox.Margin = new Padding(0);
      _filterTextBox.Name = "_filterTextBox";
      _filterTextBox.Size = new Size(229, 21);
      _filterTextBox.TabIndex = 1;
      _filterTextBox.TextValidator = null;
      _filterTextBox.TextChanged += onFilterTextBoxTextChanged;
      _filterTextBox.KeyDown += onFilterTextBoxKeyDown;

      // _filterDrawerButton
      _filterDrawerButton.AutoHeight = false;
      _filterDrawerButton.Dock = DockStyle.Fill;
      _filterDrawerButton.Image = null;
      _filterDrawerButton.Location = new Point(0, 0);
      _filterDrawerButton.Margin = new Padding(0, 0, 2, 0);
      _filterDrawerButton.Name = "_filterDrawerButton";
      _filterDrawerButton.Padding = new Padding(0);
      _filterDrawerButton.ShowDefaultCues = false;
      _filterDrawerButton.Size = new Size(21, 21);
      _filterDrawerButton.TabIndex = 0;
      _filterDrawerButton.Toggle2 = false;
      _filterDrawerButton.UseVisualStyleBackColor = true;

      // ColumnSelectorPanel
      AutoScaleMode = AutoScaleMode.None;
      BackColor = Color.FromArgb(217, 217, 217);
      Controls.Add(_layoutPanel);
      Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel, 204);
      Margin = new Padding(2);
      Name = "ColumnSelectorPanel";
      Size = new Size(250, 373);
      ((ISupportInitialize)_gridControl).EndInit();
      ((ISupportInitialize)_gridView).EndInit();
      ((ISupportInitialize)_repositoryItemHtmlLabel).EndInit();
      _layoutPanel.ResumeLayout(false);
      _layoutPanel.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion  // "Standard Component Code"
  }
}
