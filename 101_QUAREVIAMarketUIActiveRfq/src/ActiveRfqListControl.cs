/*
 * Shows RFQ rows from a typed dataset in a read-only Syncfusion grid bound through a
 * BindingSource, with the set of columns chosen at runtime. CreateColumns rebuilds the bound
 * columns and records each one's grid index and width weight in _columns, which the cell, width,
 * sort, click and timer handlers all look up. Cells are filled on demand: rows are tinted by Side,
 * expiration is shown in the chosen time zone, a countdown is redrawn by a 500 ms timer, and an
 * Action push button raises RespondButtonHit. Clicking the Expiration header flips the sort while
 * keeping the selected row current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Buttons.CustomCellButton;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids.Managers.ColorManagers;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.ComponentModel;

namespace QUAREVIA.Market.UI.ActiveRfq
{
   public partial class ActiveRfqListControl : UserControl
   {		
		
		#region Constructor / public methods

		public ActiveRfqListControl()
		{
			this.MinimumSize = new Size(350, 150);

			InitializeComponent();

			_grid.HScrollBehavior = GridScrollbarMode.Disabled;
			_grid.VScrollBehavior = GridScrollbarMode.Automatic;
			// Registered under "PushButton", the cell type name that gridQueryCellInfo assigns to
			// the Action column, so the two strings must stay equal.
			CustomGridCellModel cellModel = new CustomGridCellModel(_grid, _grid.Model, 0, "Respond")
			{
				PreferredButtonSize = new Size(50, 30),
				ButtonHorisontalAlignment = GridHorizontalAlignment.Left
			};

			_grid.Model.CellModels.Add("PushButton", cellModel);
			_grid.ColorManager = new ThreeRowsColorManager(_grid);

			_grid.Model.QueryCellInfo += gridQueryCellInfo;
			_grid.Model.QueryColWidth += gridQueryColWidth;
			// Column widths are computed from ClientSize in gridQueryColWidth, so a resize needs a
			// full refresh to recompute them.
			_grid.SizeChanged += (sender, args) => _grid.Refresh();
			_grid.CellButtonClicked += gridCellButtonClicked;
			_grid.CellClick += gridCellClick;
			_grid.QueryColumnSortOrder += gridQueryColumnSortOrder;
			_grid.SelectionChanged += gridSelectionChanged;

			// Created with the components container, so the designer's Dispose also disposes the
			// timer.
			_invalidateTimer = new Timer(this.components) {Interval = 500};
			_invalidateTimer.Tick += invalidateTimerTick;

			CreateColumns(Column.Size, Column.Symbol, Column.Expiration, Column.TimeLeft, Column.Action);

		}

		public enum Column
		{
			Size,
			Symbol,
			Expiration,
			TimeLeft,
			Action
		}

		public RfqDataSet.RfqListDataTable Data => _rfqDataSet.RfqList;

		public event Action<RfqDataSet.RfqListRow> RespondButtonHit;
		public event Action<RfqDataSet.RfqListRow> CurrentRowChanged;

		/// <summary>
		/// Null when the current cell is on a header or on a row not backed by an RFQ row.
		/// </summary>
		public RfqDataSet.RfqListRow CurrentRow => getRowByIndex(_grid.CurrentCell.RowIndex);

		public void CreateColumns(params Column[] columns)
		{
			// Stopped first so a tick cannot invalidate a column index while the columns are being
			// rebuilt; it restarts only if TimeLeft is among the new columns.
			_invalidateTimer.Stop();

			try
			{
				_grid.BeginUpdate();
				_grid.GridBoundColumns.Clear();
				_columns.Clear();

				Array.ForEach(
					columns,
					col =>
					{
						switch (col)
						{
							case Column.Size:
								_columns[col] = new ColumnAdded(_grid, "Size", "DisplaySize", 10, GridHorizontalAlignment.Center);
								break;
							case Column.Symbol:
								_columns[col] = new ColumnAdded(_grid, "Symbol", "Symbol", 20, GridHorizontalAlignment.Center);
								break;
							case Column.Expiration:
								_columns[col] = new ColumnAdded(_grid, "Expiration", "Expiration", 20, GridHorizontalAlignment.Center);
								break;
							case Column.TimeLeft:
								// TimeLeft and Action have no mapping name; their cell content is
								// supplied entirely by gridQueryCellInfo.
								_columns[col] = new ColumnAdded(_grid, "Time Left", "", 20, GridHorizontalAlignment.Right);
								break;
							case Column.Action:
								_columns[col] = new ColumnAdded(_grid, "Action", "", 15, GridHorizontalAlignment.Left);
								break;
						}
					});

				_grid.Binder.InitializeColumns();
			}
			finally
			{
				_grid.EndUpdate();
			}

			_grid.Refresh();

			if (_columns.ContainsKey(Column.TimeLeft))
			{
				_invalidateTimer.Start();
			}
		}

		public bool SortedDescending
		{
			get
			{
				return _bindingSource.SortDirection == ListSortDirection.Descending;
			}
			set
			{
				// Remembers the selected row's Id (-1 if none), re-sorts by Expiration, then moves
				// the current cell to that row's new position so the selection follows the row; if
				// it is not found the current cell is left alone.
				try
				{
					_grid.BeginUpdate();
					RfqDataSet.RfqListRow currentRow = getRowByIndex(_grid.SelectedRowIndex);
					long currentRowId = currentRow != null ? currentRow.Id : -1;

					_bindingSource.Sort = value ? @"Expiration desc" : @"Expiration";

					int newRowIndex = getRowIndexById(currentRowId);
					if (newRowIndex >= 0)
					{
						_grid.CurrentCell.Deactivate(true);
						_grid.CurrentCell.MoveTo(newRowIndex, 0);
						_grid.CurrentCell.Reactivate();
					}
				}
				finally
				{
					_grid.EndUpdate();
				}
			}
		}

		public void SetTimeZone(TimeZoneInfo timeZone)
		{
			if (!ReferenceEquals(_timeZone, timeZone))
			{
				_timeZone = timeZone;
				_grid.Refresh();
			}
		}

		#endregion Constructor / public methods


		#region Event handlers

		private void invalidateTimerTick(object sender, EventArgs e)
		{
			// Redrawing only the TimeLeft column makes gridQueryCellInfo recompute each countdown.
			if (_columns.ContainsKey(Column.TimeLeft))
			{
				_grid.InvalidateRange(GridRangeInfo.Col(_columns[Column.TimeLeft].Index));
			}			
		}


		private void gridQueryColumnSortOrder(object sende, QueryColumnSortOrderEventArgs e)
		{
			if (_columns.ContainsKey(Column.Expiration) && e.ColIndex == _columns[Column.Expiration].Index)
			{
				// Makes the header's sort indicator match the BindingSource order; other columns
				// keep the grid's default.
				e.SortOrder = SortedDescending ? SortOrder.Descending : SortOrder.Ascending;
				e.Handled = true;
			}
		}

		private void gridCellClick(object sender, GridCellClickEventArgs e)
		{
			// Data-row clicks pass through untouched; header clicks on Expiration toggle the sort
			// and all other header clicks are cancelled.
			if (e.RowIndex > _grid.Model.Rows.HeaderCount) // Handle clicks on Header only.
			{
				return;
			}
			if (_columns.ContainsKey(Column.Expiration) && e.ColIndex == _columns[Column.Expiration].Index)
			{
				SortedDescending = !SortedDescending;
				return;
			}

			e.Cancel = true;
		}

		private void gridCellButtonClicked(object sender, GridCellButtonClickedEventArgs e)
		{
			var row = getRowByIndex(e.RowIndex);
			if (row != null && RespondButtonHit != null)
			{
				RespondButtonHit(row);
			}
		}

		private void gridSelectionChanged(object sender, GridSelectionChangedEventArgs e)
		{
			// Only row selections caused by a mouse release or by setting the current cell raise
			// CurrentRowChanged.
			if (e.Range.IsRows && (e.Reason == GridSelectionReason.MouseUp || e.Reason == GridSelectionReason.SetCurrentCell))
			{
				var currentRow = getRowByIndex(_grid.CurrentCell.RowIndex);
				if (currentRow != null && CurrentRowChanged != null)
				{
					CurrentRowChanged(currentRow);
				}
			}
		}

		private void gridQueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
		{
			if (e.RowIndex <= _grid.Model.Rows.HeaderCount) // Do not handle Header rows.
			{
				return;
			}
			
			var rfqRow = getRowByIndex(e.RowIndex);
			if (rfqRow == null)
			{
				return;
			}

			// Side 1 gets a red tint and Side 2 a green one; any other value keeps the table style
			// colors.
			if (rfqRow.Side == 1)
			{
				e.Style.BackColor = Color.FromArgb(204, 102, 102);
				e.Handled = true;
			} 
			else if (rfqRow.Side == 2)
			{
				e.Style.BackColor = Color.FromArgb(153, 204, 153);
				e.Handled = true;
			}
			
			if (_columns.ContainsKey(Column.TimeLeft) && e.ColIndex == _columns[Column.TimeLeft].Index)
			{
				if (rfqRow.Expiration != DateTime.MinValue)
				{
				   // Expiration is compared with UTC now, so it is treated as UTC; an expired row
				   // shows zero.
				   TimeSpan left = rfqRow.Expiration > TimeZoneInfo.ConvertTimeToUtc(DateTime.Now)
					   ? rfqRow.Expiration - TimeZoneInfo.ConvertTimeToUtc(DateTime.Now)
					   : TimeSpan.FromSeconds(0);

					// The hours part appears only when nonzero: 1h 5m 7s gives "%h':'mm':'ss" and
					// "1:05:07", while 4m 2s gives "mm':'ss" and "04:02".
					string format = string.Format(
						"{0}mm':'ss",
						left.Hours > 0 ?"%h':'":"");

					e.Style.CellValue = left.ToString(format, CultureInfo.InvariantCulture);
				}

				e.Handled = true;
				return;
			}

			if (_columns.ContainsKey(Column.Expiration) && e.ColIndex == _columns[Column.Expiration].Index)
			{
				// A MinValue expiration leaves the cell value unset.
				if (rfqRow.Expiration != DateTime.MinValue)
				{
					DateTime expiration = TimeZoneInfo.ConvertTimeFromUtc(rfqRow.Expiration, _timeZone);
					e.Style.CellValue = expiration.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
				}

				e.Handled = true;
				return;
			}

			if (_columns.ContainsKey(Column.Action) && e.ColIndex == _columns[Column.Action].Index)
			{
				e.Style.CellType = "PushButton";
				e.Handled = true;
				return;
			}
		}

		private void gridQueryColWidth(object sender, GridRowColSizeEventArgs e)
		{
			// Bound columns sit at grid indices 1..Count, so this branch covers all but the last;
			// each gets client width times its weight over the total weight, e.g. weights
			// 10,20,20,20,15 (total 85) at 850 px give 100,200,200,200. Index 0 matches no entry
			// and keeps its size.
			if (e.Index < _grid.GridBoundColumns.Count)
			{
				var gridWidth = _columns.Aggregate(0, (current, col) => current + col.Value.Width);
				// FirstOrDefault on the dictionary yields a pair with a null Value when no column
				// has this index.
				var currentColumn = _columns.FirstOrDefault(col => col.Value.Index == e.Index);
				if (currentColumn.Value != null && gridWidth != 0)
				{
					e.Size = (_grid.ClientSize.Width * currentColumn.Value.Width) / gridWidth;
				}
			}
			else
			{
				// The last bound column takes whatever width remains, so rounding losses go to it:
				// 850 - 700 = 150 in the example above.
				int usedWidth = 0;
				for (int col = 1; col <= _grid.GridBoundColumns.Count - 1; col++)
				{
					usedWidth += _grid.Model.ColWidths[col];
				}
				e.Size = _grid.ClientSize.Width - usedWidth;
			}

			e.Handled = true;
		}
		#endregion Event handlers


		#region Private props

		private class ColumnAdded
		{
			public ColumnAdded(GridDataBoundGrid grid, string caption, string mappingName, int width, GridHorizontalAlignment align)
			{
				var cellStyle = new GridStyleInfo {HorizontalAlignment = align};
				var column = new GridBoundColumn {HeaderText = caption, MappingName = mappingName, StyleInfo = cellStyle};

				// Add returns a zero-based position; the +1 skips the header column at grid index
				// 0.
				Index = grid.GridBoundColumns.Add(column) + 1;
				Width = width;
			}

			public int Index { get; private set; }
			/// <summary>
			/// A relative weight, not pixels; gridQueryColWidth scales it to the client width.
			/// </summary>
			public int Width { get; private set; }
		}

		private readonly Dictionary<Column, ColumnAdded> _columns = new Dictionary<Column, ColumnAdded>();
		#endregion

		#region Service methods

		private RfqDataSet.RfqListRow getRowByIndex(int rowIndex)
		{
			// Header rows and any row not backed by a DataRowView give null.
			DataRowView rowView = _grid.GetObjectDisplayedInRow(rowIndex) as DataRowView;
			if (rowView == null)
			{
				return null;
			}

			return rowView.Row as RfqDataSet.RfqListRow;
		}

		private int getRowIndexById(long rowId)
		{
			// Linear scan over data rows only; returns -1 when no row has the Id, including the -1
			// used for "no selection".
			for (var rowIndex = _grid.Model.Rows.HeaderCount + 1; rowIndex <= _grid.Model.RowCount; rowIndex++)
			{
				var rowWorking = getRowByIndex(rowIndex);
				if (rowWorking != null && rowWorking.Id == rowId)
				{
					return rowIndex;
				}
			}

			return -1;
		}
		#endregion

		#region Private props

		private readonly Timer _invalidateTimer;
		/// <summary>
		/// SetTimeZone compares by reference and refreshes only when a different instance is
		/// passed.
		/// </summary>
		private TimeZoneInfo _timeZone = TimeZoneInfo.Local;
		#endregion
	}
}
