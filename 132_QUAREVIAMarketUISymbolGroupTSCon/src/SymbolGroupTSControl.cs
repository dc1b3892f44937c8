/*
 * Shows a stream of trades in a grid, newest first by default. AddTrades puts incoming trades in a
 * queue. The queue is then drained into the Trades table of the data set, either at once or on the
 * next timer tick, and the oldest rows are trimmed to the item limit. A BindingSource sorts the
 * table by a hidden Id column. Grid query events colour each row by trade side, split the width
 * across the visible columns, and shift times by the current offset. SetProperties rebuilds the
 * column list and records the column indices that the width, sort and click handlers compare
 * against.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Headers;
using Syncfusion.Windows.Forms.Grid;
using System.Collections.Generic;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids.Managers.ColorManagers;

namespace QUAREVIA.Market.UI.SymbolGroupTS.Controls
{
   public class SymbolGroupTSControl : UserControl
   {
      #region Constants

      private const int DEFAULT_UPDATE_GRID_INTERVAL = 100;
      private const TimeResolution DEFAULT_DISPLAY_RESOLUTION = TimeResolution.Minute;

      private static readonly Size CONTROL_MINIMUM_SIZE = new Size(250, 40);
      private static readonly Color DEFAULT_BID_COLOR = Color.FromArgb(204, 102, 102);
      private static readonly Color DEFAULT_ASK_COLOR = Color.FromArgb(153, 204, 153);
      /// <summary>
      /// The three rates add up to about 0.729, so the time column gets the remaining width, about
      /// 0.271 of the grid.
      /// </summary>
      private static readonly double QUANTITY_COLUMN_WIDTH_RATE = 0.14953271028037382;
      private static readonly double CONTRACT_COLUMN_WIDTH_RATE = 0.3177570093457944;
      private static readonly double PRICE_COLUMN_WIDTH_RATE = 0.2616822429906542;
      private static readonly bool DEFAULT_SHOW_TRADES_FROM_TOP = true;

      private static readonly SymbolGroupTSField[] DEFAULT_FIELDS =
         new[]
         {
            SymbolGroupTSField.Volume,
            SymbolGroupTSField.Contract,
            SymbolGroupTSField.Price,
            SymbolGroupTSField.Time
         };

      private static readonly int DEFAULT_MAX_ITEMS_COUNT = 250;

      #endregion

      #region Fields

      /// <summary>
      /// These indices are grid column positions, which are one more than the column's position in
      /// GridBoundColumns. They are set by SetProperties.
      /// </summary>
      private int _idColIndex;
      private int _quantityColIndex;
      private int _contractColIndex;
      private int _priceColIndex;
      private int _timeColIndex;
      private int _maxItemsCount;
      private ISymbolGroupTSProvider _symbolGroupTSProvider;
      private TimeResolution _timeDisplayResolution;
      private TimeSpan _timeZoneOffset;
      private IContainer components;
      private BaseGrid _grid;
      private SymbolGroupTSGridDataSet _dataSet;
      private BindingSource _bindingSource;
      private GridBoundColumn _idColumn;
      private GridBoundColumn _quantityColumn;
      private GridBoundColumn _contractColumn;
      private GridBoundColumn _priceColumn;
      private GridBoundColumn _timeColumn;
      private Timer _updateGridTimer;
      private int _updateGridInterval = DEFAULT_UPDATE_GRID_INTERVAL;
      /// <summary>
      /// The capacity only presizes the queue and does not limit it. Trades wait here until
      /// updateGridWithCachedTrades moves them into _dataSet.
      /// </summary>
      private readonly Queue<TradeInfo> _tradesCache = new Queue<TradeInfo>(DEFAULT_MAX_ITEMS_COUNT);

      #endregion

      #region Public methods and properties

      public SymbolGroupTSControl()
      {
         MinimumSize = CONTROL_MINIMUM_SIZE;

         InitializeComponent();

         if (!DesignMode)
         {
            initializeGrid();

            // SetProperties rebuilds the column list, sort order and timer interval that
            // InitializeComponent set up.
            SymbolGroupTSProperties properties = getDefaultProperties();
            SetProperties(properties);
         }
      }

      public void SetTimeZoneOffset(TimeSpan timeZoneOffset)
      {
         // The offset is applied only when a cell's text is formatted, so refreshing re-renders
         // the times without touching the stored values.
         if (_timeZoneOffset == timeZoneOffset)
            return;

         _timeZoneOffset = timeZoneOffset;
         _grid.Refresh();
      }

      public void SetSymbolGroupTSProvider(ISymbolGroupTSProvider symbolGroupTSProvider)
      {
         if (symbolGroupTSProvider == null)
            throw new ArgumentNullException("symbolGroupTSProvider");

         _symbolGroupTSProvider = symbolGroupTSProvider;
      }

      /// <summary>
      /// Trades are only queued here. An empty array still starts the timer, and the tick then
      /// finds nothing to add.
      /// </summary>
      public void AddTrades(TradeInfo[] trades)
      {
         if (trades == null)
            throw new ArgumentNullException("trades");

         foreach (TradeInfo tradeInfo in trades)
            _tradesCache.Enqueue(tradeInfo);

         // An interval of 0 flushes the queue at once on the caller's thread. A negative interval
         // takes the timer path with the default 100 ms interval, because SetProperties gives the
         // timer the default for any value not above 0.
         if (_updateGridInterval == 0)
            updateGridWithCachedTrades();
         else
            _updateGridTimer.Start();
      }

      public void ClearTrades()
      {
         // Only rows already in the table are removed. Trades still waiting in _tradesCache are
         // added on the next flush.
         _dataSet.Clear();
      }

      public long GetTradesCount()
      {
         // Counts rows in the table only, not trades still queued.
         return _dataSet.Trades.Count;
      }

      /// <summary>
      /// Fields come back in the grid's current column order with the hidden Id column skipped, so
      /// passing the result to SetProperties keeps the layout.
      /// </summary>
      public virtual SymbolGroupTSProperties GetProperties()
      {
         var properties = new SymbolGroupTSProperties();

         var fields = new List<SymbolGroupTSField>();

         for (int i = 0; i < _grid.GridBoundColumns.Count; i++)
         {
            GridBoundColumn column = _grid.GridBoundColumns[i];
            if (column == _idColumn)
               continue;

            if (column == _quantityColumn)
               fields.Add(SymbolGroupTSField.Volume);
            else if (column == _contractColumn)
               fields.Add(SymbolGroupTSField.Contract);
            else if (column == _priceColumn)
               fields.Add(SymbolGroupTSField.Price);
            else if (column == _timeColumn)
               fields.Add(SymbolGroupTSField.Time);
         }

         properties.Fields = fields.ToArray();
         // This is true unless the binding source is sorted on the Id column, in which case it is
         // true only for a descending sort.
         properties.ShowTradesFromTop = true;

         PropertyDescriptor sortProperty = _bindingSource.SortProperty;
         if (sortProperty != null && sortProperty.Equals(_idColumn.PropertyDescriptor))
         {
            ListSortDirection sortDirection = _bindingSource.SortDirection;
            properties.ShowTradesFromTop = sortDirection == ListSortDirection.Descending;
         }

         properties.MaxItemsCount = _maxItemsCount;
         properties.UpdateGridInterval = _updateGridInterval;
         properties.TimeDisplayResolution = TimeDisplayResolution;

         return properties;
      }

      public virtual void SetProperties(SymbolGroupTSProperties properties)
      {
         // Exactly four fields are required, the same number as DEFAULT_FIELDS.
         if (properties.Fields == null || properties.Fields.Length != DEFAULT_FIELDS.Length)
            throw new ArgumentOutOfRangeException("SymbolGroupTSProperties.Fields");

         if (properties.MaxItemsCount <= 0 ||
             properties.MaxItemsCount >= Int32.MaxValue)
            throw new ArgumentOutOfRangeException("MaxItemsCount should be greater than 0.");

         try
         {
            _grid.BeginUpdate();

            if (properties.Fields != null)
            {
               _grid.GridBoundColumns.Clear();

               // Add gives the list position, and the +1 turns it into the grid column index. For
               // the default fields, Id becomes 1, Volume 2, Contract 3, Price 4 and Time 5.
               _idColIndex = _grid.GridBoundColumns.Add(_idColumn) + 1;
               // Clearing the columns removes the hidden setting, so it is applied again here.
               _grid.Model.HideCols[_idColumn.MappingName] = true;

               for (int i = 0; i < properties.Fields.Length; i++)
               {
                  switch (properties.Fields[i])
                  {
                     case SymbolGroupTSField.Volume:
                        _quantityColIndex = _grid.GridBoundColumns.Add(_quantityColumn) + 1;
                        break;
                     case SymbolGroupTSField.Contract:
                        _contractColIndex = _grid.GridBoundColumns.Add(_contractColumn) + 1;
                        break;
                     case SymbolGroupTSField.Price:
                        _priceColIndex = _grid.GridBoundColumns.Add(_priceColumn) + 1;
                        break;
                     case SymbolGroupTSField.Time:
                        _timeColIndex = _grid.GridBoundColumns.Add(_timeColumn) + 1;
                        break;
                  }
               }
            }

            // The sort is applied after the columns are rebuilt, and applyTradesSortOrder keeps
            // the selected trade selected.
            applyTradesSortOrder(properties.ShowTradesFromTop);

            _maxItemsCount = properties.MaxItemsCount;
            _updateGridInterval = properties.UpdateGridInterval;
            // This goes through the property so that the time column's format string follows the
            // resolution.
            TimeDisplayResolution = properties.TimeDisplayResolution;

            // The timer needs a positive interval. When the interval is 0 the timer is not used,
            // but it still gets the default value.
            _updateGridTimer.Interval = _updateGridInterval > 0 ? _updateGridInterval : DEFAULT_UPDATE_GRID_INTERVAL;

            _grid.Refresh();
         }
         finally
         {
            _grid.EndUpdate();
         }
      }

      #endregion

      #region Non public and/or unsafe region

      #region Initialization

      /// <summary>
      /// These settings override several designer values. SortBehavior None switches off the grid's
      /// own sorting, so order changes only come from gridCellClick on the time header.
      /// </summary>
      private void initializeGrid()
      {
         try
         {
            _grid.BeginUpdate();

            _grid.HScrollBehavior = GridScrollbarMode.Disabled;
            _grid.VScrollBehavior = GridScrollbarMode.Automatic | GridScrollbarMode.DetectIfShared;
            _grid.ResizeColsBehavior = GridResizeCellsBehavior.None;
            _grid.ResizeRowsBehavior = GridResizeCellsBehavior.None;
            _grid.SortBehavior = GridSortBehavior.None;

            _grid.AllowResizeToFit = false;
            _grid.DrawHeaderSeparators = true;
            _grid.DrawVerticalBorders = true;
            _grid.EnableAddNew = false;
            _grid.EnableEdit = false;
            _grid.EnableRemove = false;

            _grid.ColorManager = new ThreeRowsColorManager(_grid);

            _grid.StartIndex = 0;

            _grid.Model.HideCols[_idColumn.MappingName] = true;

            _grid.CurrentCellMoving += gridCurrentCellMoving;
            _grid.CurrentCellActivating += gridCurrentCellActivating;

            _grid.Model.QueryCellInfo += gridQueryCellInfo;
            _grid.Model.QueryColWidth += gridQueryColWidth;
            _grid.Model.QueryCellFormattedText += gridQueryCellFormattedText;
         }
         finally
         {
            _grid.EndUpdate();
         }
      }

      #endregion

      #region Accessors

      private SymbolGroupTSGridDataSet.TradesRow getRowByIndex(int rowIndex)
      {
         // Header rows, and rows not bound to a DataRowView, give null.
         DataRowView row = _grid.GetObjectDisplayedInRow(rowIndex) as DataRowView;
         if (row != null && row.Row != null)
            return row.Row as SymbolGroupTSGridDataSet.TradesRow;

         return null;
      }

      #endregion

      #region Helper methods

      private SymbolGroupTSProperties getDefaultProperties()
      {
         // This is a value type left unconstructed, so every field must be assigned before it can
         // be returned.
         SymbolGroupTSProperties properties;

         properties.ShowTradesFromTop = DEFAULT_SHOW_TRADES_FROM_TOP;
         properties.Fields = DEFAULT_FIELDS;
         properties.MaxItemsCount = DEFAULT_MAX_ITEMS_COUNT;
         properties.UpdateGridInterval = DEFAULT_UPDATE_GRID_INTERVAL;
         properties.TimeDisplayResolution = TimeResolution.Minute;

         return properties;
      }

      private void applyTradesSortOrder(bool showTradesFromTop)
      {
         try
         {
            _grid.BeginUpdate();

            // Re-sorting moves rows, so the selection is saved by trade Id rather than by row
            // index and restored after the sort.
            long selectedId = SelectedId;

            string mappingName = _idColumn.MappingName;
            // A sort of "Id desc" puts the largest Id at the top, and plain "Id" sorts ascending.
            if (showTradesFromTop)
               mappingName += " desc";
            _bindingSource.Sort = mappingName;

            SelectedId = selectedId;
         }
         finally
         {
            _grid.EndUpdate();
         }
      }

      /// <summary>
      /// -1 stands for no selection, both when reading and when setting.
      /// </summary>
      internal long SelectedId
      {
         set
         {
            int toCell = -1;
            if (value != -1)
            {
               // This is a linear scan over the displayed data rows, starting just below the
               // header rows.
               for (int rowIndex = _grid.Model.Rows.HeaderCount + 1; rowIndex <= _grid.Model.RowCount; rowIndex++)
               {
                  SymbolGroupTSGridDataSet.TradesRow row = getRowByIndex(rowIndex);
                  if (row != null && row.Id == value)
                  {
                     toCell = rowIndex;
                     break;
                  }
               }
            }

            // The current cell is always deactivated first. If the Id is -1 or is not found,
            // nothing stays selected.
            _grid.CurrentCell.Deactivate(true);

            if (toCell != -1)
            {
               _grid.CurrentCell.MoveTo(toCell, 0);
               _grid.CurrentCell.Reactivate();
            }
         }
         get
         {
            SymbolGroupTSGridDataSet.TradesRow row = getRowByIndex(_grid.SelectedRowIndex);
            if (row != null)
               return row.Id;

            return -1;
         }
      }

      /// <summary>
      /// Millisecond shows HH:mm:ss.fff and Second shows HH:mm:ss. Every other value, Minute
      /// included, shows HH:mm.
      /// </summary>
      protected TimeResolution TimeDisplayResolution
      {
         [System.Diagnostics.DebuggerStepThrough]
         get { return _timeDisplayResolution; }
         set
         {
            if (_timeDisplayResolution == value)
               return;

            _timeDisplayResolution = value;

            switch (_timeDisplayResolution)
            {
               case TimeResolution.Millisecond:
                  _timeColumn.StyleInfo.Format = "HH:mm:ss.fff";
                  break;
               case TimeResolution.Second:
                  _timeColumn.StyleInfo.Format = "HH:mm:ss";
                  break;
               default:
                  _timeColumn.StyleInfo.Format = "HH:mm";
                  break;
            }
         }
      }

      /// <summary>
      /// Header rows can never become current. Subclasses may add further limits.
      /// </summary>
      protected virtual bool canMoveToRow(int rowIndex)
      {
         if (rowIndex <= _grid.Model.Rows.HeaderCount)
            return false;

         return true;
      }

      private void updateGridWithCachedTrades()
      {
         try
         {
            _grid.BeginUpdate();

            // Trades are added in the order they arrived, because the queue is first in, first
            // out.
            while (_tradesCache.Count > 0)
            {
               SymbolGroupTSGridDataSet.TradesRow newRow = _dataSet.Trades.NewTradesRow();

               TradeInfo trade = _tradesCache.Dequeue();

               newRow.Contract = trade.Contract;
               newRow.DisplayPrice = trade.DisplayPrice;
               newRow.DisplayVolume = trade.DisplayVolume;
               newRow.Time = trade.Time;
               newRow.Side = (byte)trade.Side;

               _dataSet.Trades.AddTradesRow(newRow);
            }

            // Stopping the timer here means a tick only fires again after AddTrades starts it.
            _updateGridTimer.Stop();

            // Rows[0] is the oldest row by position in the table, whatever the display sort. With
            // a limit of 250, 240 rows and 20 queued trades, the table reaches 260 and the first
            // 10 rows added are removed.
            while (_dataSet.Trades.Count > _maxItemsCount)
               _dataSet.Trades.Rows.RemoveAt(0);
         }
         finally
         {
            _grid.EndUpdate();
         }
      }

      #endregion

      #region Grid event handlers

      //as we use display time- time (as UTC) with offset which we received from gw. so we should add
      // difference between timezone offsets (show property value and received from gw) to the current value
      //to get showable time.
      private void gridQueryCellFormattedText(object sender, GridCellTextEventArgs e)
      {
         // Only DateTime cells are changed, which with the columns shown means the time column.
         // Other cells keep the grid's default text.
         if (e.Style.CellValueType != typeof(DateTime))
            return;

         // For example, a stored 14:05:30 with an offset of +2 hours at Minute resolution shows as
         // "16:05".
         var time = (DateTime)e.Value + _timeZoneOffset;
         e.Text = GridCellValueConvert.FormatValue(time, e.Style.CellValueType, e.Style.Format, e.Style.CultureInfo, null);
         e.Handled = true;
      }

      private void gridQueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
      {
         if (e.RowIndex <= _grid.Model.Rows.HeaderCount)
            return;

         // Bid rows get a red tint and Ask rows a green one. Any other side keeps the standard
         // style.
         SymbolGroupTSGridDataSet.TradesRow row = getRowByIndex(e.RowIndex);

         if (row != null)
         {
            if (row.Side == (byte)TradeSide.Bid)
               e.Style.BackColor = DEFAULT_BID_COLOR;
            else if (row.Side == (byte)TradeSide.Ask)
               e.Style.BackColor = DEFAULT_ASK_COLOR;
         }

         e.Handled = true;
      }

      /// <summary>
      /// The real sort is on the hidden Id column, so the time header shows the Id sort direction
      /// as its sort mark.
      /// </summary>
      private void gridQueryColumnSortOrder(object sender, QueryColumnSortOrderEventArgs e)
      {
         if (e.ColIndex == _timeColIndex)
         {
            // Subtracting 1 turns the grid column index back into the list position.
            PropertyDescriptor sortProperty = _grid.GridBoundColumns[_idColIndex - 1].PropertyDescriptor;
            PropertyDescriptor currentSortProperty = _bindingSource.SortProperty;
            if (currentSortProperty != null && currentSortProperty.Equals(sortProperty))
            {
               ListSortDirection sortDirection = _bindingSource.SortDirection;
               e.SortOrder = sortDirection == ListSortDirection.Descending ? SortOrder.Descending : SortOrder.Ascending;
               e.Handled = true;
            }
         }
      }

      /// <summary>
      /// Double-clicks on header rows are cancelled. A double-click on a data row passes that row's
      /// contract text to the provider, so SetSymbolGroupTSProvider must have been called before
      /// then.
      /// </summary>
      private void gridCellDoubleClick(object sender, GridCellClickEventArgs e)
      {
         if (e.RowIndex <= _grid.Model.Rows.HeaderCount)
         {
            e.Cancel = true;
         }
         else
         {
            var cellInfo = new GridStyleInfo();
            // The contract column's index is looked up at click time, so a reordered column list
            // still finds the right cell.
            if (_grid.Model.GetCellInfo(e.RowIndex, _grid.GridBoundColumns.IndexOf(_contractColumn) + 1, cellInfo))
            {
               string contractString = cellInfo.CellValue.ToString();
               if (!String.IsNullOrEmpty(contractString))
               {
                  _symbolGroupTSProvider.LaunchTradeInterface(contractString);
               }
            }
         }
      }

      /// <summary>
      /// On header rows, a click on the time header flips the Id sort and every other header click
      /// is cancelled. Clicks on data rows pass through unchanged.
      /// </summary>
      private void gridCellClick(object sender, GridCellClickEventArgs e)
      {
         if (e.RowIndex <= _grid.Model.Rows.HeaderCount)
         {
            if (e.ColIndex == _timeColIndex)
            {
               bool isDescending = _bindingSource.SortDirection == ListSortDirection.Descending;
               applyTradesSortOrder(!isDescending);
            }
            else
            {
               e.Cancel = true;
            }
         }
      }

      /// <summary>
      /// Widths are recomputed from the client width on every query, and the time column takes
      /// whatever is left so that the columns fill the grid exactly. At a width of 214, the columns
      /// get Volume 32, Contract 68, Price 56 and Time 214 − 156 = 58.
      /// </summary>
      private void gridQueryColWidth(object sender, GridRowColSizeEventArgs e)
      {
         int gridWidth = _grid.ClientRectangle.Width;

         var quantityColWidth = (int)Math.Round(gridWidth * QUANTITY_COLUMN_WIDTH_RATE);
         var contractColWidth = (int)Math.Round(gridWidth * CONTRACT_COLUMN_WIDTH_RATE);
         var priceColWidth = (int)Math.Round(gridWidth * PRICE_COLUMN_WIDTH_RATE);
         var lastColWidth = gridWidth - quantityColWidth - contractColWidth - priceColWidth;

         if (e.Index == _idColIndex)
         {
            // The Id column gets a width of 0 as well as being hidden, so it never takes up space.
            e.Size = 0;
            e.Handled = true;
         }
         else if (e.Index == _quantityColIndex)
         {
            e.Size = quantityColWidth;
            e.Handled = true;
         }
         else if (e.Index == _contractColIndex)
         {
            e.Size = contractColWidth;
            e.Handled = true;
         }
         else if (e.Index == _priceColIndex)
         {
            e.Size = priceColWidth;
            e.Handled = true;
         }
         else if (e.Index == _timeColIndex)
         {
            e.Size = lastColWidth;
            e.Handled = true;
         }
      }

      private void gridSizeChanged(object sender, EventArgs e)
      {
         // Refreshing here makes the grid query the column widths again at the new size.
         _grid.Refresh();
      }

      private void gridCurrentCellMoving(object sender, GridCurrentCellMovingEventArgs e)
      {
         // Moving the current cell onto a header row is cancelled.
         e.Cancel = !canMoveToRow(e.RowIndex);
      }

      private void gridCurrentCellActivating(object sender, GridCurrentCellActivatingEventArgs e)
      {
         e.Cancel = !canMoveToRow(e.RowIndex);
      }

      #endregion

      #region Timer events

      /// <summary>
      /// This flushes the queue, and updateGridWithCachedTrades then stops the timer.
      /// </summary>
      private void updateGridTimer_Tick(object sender, EventArgs e)
      {
         updateGridWithCachedTrades();
      }
      #endregion

      #endregion

      #region Component Designer generated code

      protected override void Dispose(bool disposing)
      {
         // components owns the binding source and the timer, so disposing it disposes both.
         if (disposing && components != null)
            components.Dispose();

         base.Dispose(disposing);
      }

      /// <summary>
      /// These designer settings run before initializeGrid and SetProperties, which replace the
      /// sort behavior, the start index and the column list set here.
      /// </summary>
      private void InitializeComponent()
      {
         components = new Container();
         GridBaseStyle rowHeaderStyle = new GridBaseStyle();
         GridBaseStyle columnHeaderStyle = new GridBaseStyle();
         GridBaseStyle standardStyle = new GridBaseStyle();
         GridBaseStyle headerStyle = new GridBaseStyle();
         GridStyleInfo tableStyle = new GridStyleInfo();
         _grid = new BaseGrid();
         _bindingSource = new BindingSource(components);
         _dataSet = new SymbolGroupTSGridDataSet();
         _idColumn = new GridBoundColumn();
         _quantityColumn = new GridBoundColumn();
         _contractColumn = new GridBoundColumn();
         _priceColumn = new GridBoundColumn();
         _timeColumn = new GridBoundColumn();
         _updateGridTimer = new Timer(components);
         ((ISupportInitialize)_grid).BeginInit();
         ((ISupportInitialize)_bindingSource).BeginInit();
         ((ISupportInitialize)_dataSet).BeginInit();
         SuspendLayout();
         //
         // _grid
         //
         _grid.AccelerateScrolling = Syncfusion.Windows.Forms.AccelerateScrollingBehavior.All;
         _grid.AllowDragSelectedCols = true;
         _grid.AllowResizeToFit = false;
         _grid.AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.AlphaBlend;
         _grid.AlphaBlendSelectionColor = Color.Transparent;
         rowHeaderStyle.Name = "Row Header";
         rowHeaderStyle.StyleInfo.BaseStyle = "Header";
         rowHeaderStyle.StyleInfo.CellType = "RowHeaderCell";
         rowHeaderStyle.StyleInfo.Enabled = true;
         rowHeaderStyle.StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Left;
         rowHeaderStyle.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(Color.FromArgb(189, 189, 189));
         columnHeaderStyle.Name = "Column Header";
         columnHeaderStyle.StyleInfo.BaseStyle = "Header";
         columnHeaderStyle.StyleInfo.CellType = "ColumnHeaderCell";
         columnHeaderStyle.StyleInfo.Enabled = false;
         columnHeaderStyle.StyleInfo.Font.Bold = false;
         columnHeaderStyle.StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Center;
         columnHeaderStyle.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(Color.FromArgb(189, 189, 189));
         standardStyle.Name = "Standard";
         standardStyle.StyleInfo.CheckBoxOptions.CheckedValue = "True";
         standardStyle.StyleInfo.CheckBoxOptions.UncheckedValue = "False";
         standardStyle.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(Color.FromArgb(232, 234, 235));
         headerStyle.Name = "Header";
         headerStyle.StyleInfo.Borders.Bottom = new GridBorder(GridBorderStyle.Solid);
         headerStyle.StyleInfo.Borders.Left = new GridBorder(GridBorderStyle.Solid);
         headerStyle.StyleInfo.Borders.Right = new GridBorder(GridBorderStyle.Solid);
         headerStyle.StyleInfo.Borders.Top = new GridBorder(GridBorderStyle.Solid);
         headerStyle.StyleInfo.Clickable = true;
         headerStyle.StyleInfo.Font.Bold = false;
         headerStyle.StyleInfo.Font.Facename = "Tahoma";
         headerStyle.StyleInfo.Font.Italic = false;
         headerStyle.StyleInfo.Font.Size = 8.25f;
         headerStyle.StyleInfo.Font.Strikeout = false;
         headerStyle.StyleInfo.Font.Underline = false;
         headerStyle.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(Color.FromArgb(189, 189, 189));
         headerStyle.StyleInfo.TextMargins.Left = 4;
         headerStyle.StyleInfo.TextMargins.Right = 4;
         headerStyle.StyleInfo.VerticalAlignment = GridVerticalAlignment.Middle;
         _grid.BaseStylesMap.AddRange(new GridBaseStyle[] { rowHeaderStyle, columnHeaderStyle, standardStyle, headerStyle });
         _grid.BorderColor = Color.FromArgb(132, 132, 132);
         _grid.ControllerOptions = GridControllerOptions.ClickCells | GridControllerOptions.SelectCells;
         _grid.DataMember = "";
         _grid.DataSource = _bindingSource;
         _grid.DefaultColWidth = 100;
         _grid.DefaultRowHeight = 18;
         _grid.Dock = DockStyle.Fill;
         _grid.DrawHeaderSeparators = true;
         _grid.DrawVerticalBorders = true;
         _grid.EnableAddNew = false;
         _grid.EnableEdit = false;
         _grid.EnableRemove = false;
         _grid.ExpandButtonColumnWidth = 170;
         _grid.ExpandButtonsOffsetFromLeftCellEdge = 5;
         _grid.ExpandManager = null;
         _grid.Font = new Font("Tahoma", 8.25f);
         _grid.GridBoundColumns.Clear();
         _grid.GridBoundColumns.AddRange(new GridBoundColumn[] { _idColumn, _quantityColumn, _contractColumn, _priceColumn, _timeColumn });
         _grid.HierarchyLevelOffset = 0;
         _grid.HorizontalThumbTrack = true;
         _grid.ListBoxSelectionMode = SelectionMode.One;
         _grid.Location = new Point(0, 0);
         _grid.Name = "_grid";
         _grid.OffsetBetweenExpandButtonAndExpandButtonText = 0;
         _grid.Properties.MarkColHeader = false;
         _grid.Properties.MarkRowHeader = false;
         _grid.Properties.PrintRowHeader = false;
         _grid.Properties.RowHeaders = false;
         _grid.ResizeColsBehavior = GridResizeCellsBehavior.None;
         _grid.ResizeRowsBehavior = GridResizeCellsBehavior.None;
         _grid.RowsManager = null;
         _grid.SeparateMasterRowsWithDarkBorder = false;
         _grid.ShowCurrentCellBorderBehavior = GridShowCurrentCellBorder.HideAlways;
         _grid.Size = new Size(564, 647);
         _grid.SortBehavior = GridSortBehavior.SingleClick;
         _grid.StartIndex = 1;
         _grid.TabIndex = 3;
         tableStyle.Borders.Bottom = new GridBorder(GridBorderStyle.Solid);
         tableStyle.Borders.Left = new GridBorder(GridBorderStyle.Solid);
         tableStyle.Borders.Right = new GridBorder(GridBorderStyle.Solid);
         tableStyle.Borders.Top = new GridBorder(GridBorderStyle.Solid);
         tableStyle.CellType = "Static";
         tableStyle.Clickable = true;
         tableStyle.Enabled = true;
         tableStyle.Font.Bold = false;
         tableStyle.Font.Facename = "Tahoma";
         tableStyle.Font.Italic = false;
         tableStyle.Font.Size = 8.25f;
         tableStyle.Font.Strikeout = false;
         tableStyle.Font.Underline = false;
         tableStyle.HorizontalAlignment = GridHorizontalAlignment.Left;
         tableStyle.MergeCell = GridMergeCellDirection.RowsInColumn;
         tableStyle.ReadOnly = true;
         tableStyle.TextColor = Color.Black;
         tableStyle.TextMargins.Left = 4;
         tableStyle.TextMargins.Right = 4;
         tableStyle.VerticalAlignment = GridVerticalAlignment.Middle;
         tableStyle.WrapText = false;
         _grid.TableStyle = tableStyle;
         _grid.TextColor = Color.FromArgb(51, 51, 51);
         _grid.VerticalThumbTrack = true;
         _grid.QueryColumnSortOrder += new QueryColumnSortOrderEventHandler(gridQueryColumnSortOrder);
         _grid.CellDoubleClick += new GridCellClickEventHandler(gridCellDoubleClick);
         _grid.SizeChanged += new EventHandler(gridSizeChanged);
         _grid.CellClick += new GridCellClickEventHandler(gridCellClick);
         //
         // _bindingSource
         //
         _bindingSource.AllowNew = false;
         _bindingSource.DataMember = "Trades";
         _bindingSource.DataSource = _dataSet;
         //
         // _dataSet
         //
         _dataSet.DataSetName = "SymbolGroupTSGridDataSet";
         _dataSet.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
         //
         // _idColumn
         //
         _idColumn.MappingName = "Id";
         _idColumn.StyleInfo.CellValueType = typeof(long);
         //
         // _quantityColumn
         //
         _quantityColumn.HeaderText = "TVol";
         _quantityColumn.MappingName = "Volume";
         _quantityColumn.StyleInfo.CellValueType = typeof(long);
         _quantityColumn.StyleInfo.Format = "G";
         _quantityColumn.StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Right;
         _quantityColumn.StyleInfo.TextAlign = GridTextAlign.Right;
         //
         // _contractColumn
         //
         _contractColumn.HeaderText = "Symbol";
         _contractColumn.MappingName = "Contract";
         _contractColumn.StyleInfo.CellValueType = typeof(string);
         _contractColumn.StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Center;
         //
         // _priceColumn
         //
         _priceColumn.HeaderText = "Price";
         _priceColumn.MappingName = "DisplayPrice";
         _priceColumn.StyleInfo.CellValueType = typeof(string);
         _priceColumn.StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Right;
         _priceColumn.StyleInfo.TextAlign = GridTextAlign.Right;
         //
         // _timeColumn
         //
         _timeColumn.HeaderText = "Time";
         _timeColumn.MappingName = "Time";
         _timeColumn.StyleInfo.CellType = "MonthCalendar";
         _timeColumn.StyleInfo.CellValueType = typeof(DateTime);
         _timeColumn.StyleInfo.Format = "HH:mm";
         //
         // _updateGridTimer
         //
         _updateGridTimer.Tick += new EventHandler(updateGridTimer_Tick);
         //
         // SymbolGroupTSControl
         //
         Controls.Add(_grid);
         Name = "SymbolGroupTSControl";
         Size = new Size(564, 647);
         ((ISupportInitialize)_grid).EndInit();
         ((ISupportInitialize)_bindingSource).EndInit();
         ((ISupportInitialize)_dataSet).EndInit();
         ResumeLayout(false);
      }

      #endregion
   }
}
