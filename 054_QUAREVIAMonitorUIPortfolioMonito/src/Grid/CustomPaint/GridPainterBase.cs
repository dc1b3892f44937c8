using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

using System.Drawing;

using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.Core.Utility;

using MonitorGridStyle = QUAREVIA.Monitor.UI.Domain.MonitorGridStyle;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint
{
	/// <summary>
	/// The GridPainterBase class
	/// </summary>
	public abstract class GridPainterBase
	{
		/// <summary>
		/// Gets the first column info, which stores info about the row headers
		/// </summary>
		protected GridColumnInfoArgs RowHeadersColumnInfo
		{
			get
			{
				// Null when the first column does not act as row headers, so callers must check
				// for null before drawing header lines.
				return View.HasFirstColumnWithRowHeaders ? ViewInfo.ColumnsInfo[View.FirstVisibleColumn] : null;
			}
		}

		/// <summary>
		/// Gets a <see cref="GridViewInfo"/> that stores the information for the grid control
		/// </summary>
		protected GridViewInfo ViewInfo { get; private set; }

		#region Construction

		/// <summary>
		/// Initializes an instance of the <see cref="GridPainterBase"/> class
		/// </summary>
		/// <param name="gridView">The grid view being drawn</param>
		protected GridPainterBase(GridView gridView)
		{
			View = gridView.EnsureArgumentNotNull("view");
			updateViewInfo();
		}

		#endregion

		//attention we use last ViewInfo instead GridView.ViewInfo for thread safety!
		#region Drawing

		/// <summary>
		/// Draws the grid
		/// </summary>
		protected void Draw()
		{
			// Invalidation stays locked while painting so that drawing cannot trigger a repaint of
			// the view; the finally block releases the lock even when a step throws.
			try
			{
				View.IsInvalidateLocked = true;

				// Nothing is painted when the view info cannot be validated.
				if (!View.DoCalcCheckViewInfo())
					return;
				// The view info is read again only after the check passes, so the whole pass draws
				// from one snapshot and not from the live view's info.
				updateViewInfo();
				// Order matters: band headers first, then rows and filler rows, and selection
				// frames and the border last so they lie on top.
				drawBandPanel();
				DrawRows();
				DrawAdditionalInfo();
			}
			finally
			{
				View.IsInvalidateLocked = false;
			}
		}

		/// <summary>
		/// Draws an rectangle around grid or column, if grid or column in drag state
		/// Draws an vertical line if column is dragged by sizer line
		/// </summary>
		/// <param name="deviceContext">Current drawing surface</param>
		protected virtual void DrawHighlightedElements(System.IntPtr deviceContext)
		{
			if (!ViewInfo.DragFrameRectangle.IsEmpty)
			{
				// The frame is drawn inverted, so drawing the same rectangle a second time
				// restores the pixels beneath it.
				GdiDrawingHelper.DrawInvertedRectangle(deviceContext, ViewInfo.DragFrameRectangle, 2);
			}
			if (!ViewInfo.SizerLineRectangle.IsEmpty)
			{
					GdiDrawingHelper.FillInvertedRectangle(deviceContext,
						ViewInfo.SizerLineRectangle.X, ViewInfo.SizerLineRectangle.Y,
						ViewInfo.SizerLineRectangle.Width, ViewInfo.SizerLineRectangle.Height);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Draws the additional grid elements selection, drag frame, bottom border, etc.
		/// </summary>
		protected virtual void DrawAdditionalInfo()
		{
			drawSelection();
			DrawDragRowInsertRectangle();
			DrawGridBorder();
		}

		#endregion
		
		#region Draw row, cell and column header
		/// <summary>
		/// Draws the row
		/// </summary>
		/// <param name="rowInfo"></param>
		protected void DrawRow(GridRowInfo rowInfo)
		{
			drawRow(rowInfo);
		}

		/// <summary>
		/// Draws the usual, not empty and no merged cell
		/// </summary>
		/// <param name="cellInfo"></param>
		protected void DrawRegularRowCell(GridCellInfo cellInfo)
		{
			drawRegularRowCell(cellInfo);
		}

		/// <summary>
		/// Draws cell in the grid depending on its type 
		/// </summary>
		protected virtual void DrawRowCell(GridCellInfo cellInfo)
		{
			drawRowCell(cellInfo);
		}

		/// <summary>
		/// Sets the specified clipping rectangle.
		/// </summary>
		/// <param name="clipRect">The rectangle.</param>
		/// <returns></returns>
		protected internal virtual object SetClipping(Rectangle clipRect)
		{
			return null;
		}

		/// <summary>
		/// Resets the specified clipping state.
		/// </summary>
		/// <param name="state">The state.</param>
		protected internal virtual void ResetClipping(object state)
		{
		}

		/// <summary>
		/// Draws the custom row cell
		/// </summary>
		/// <param name="e"></param>
		protected virtual void DrawCustomRowCell(DrawCustomRowCellArgs e)
		{
		}

		/// <summary>
		/// Draws the background of the specified band panel
		/// </summary>
		/// <param name="bandInfo"></param>
		protected virtual void DrawBandPanelBackground(GridBandInfoArgs bandInfo)
		{
			if (bandInfo.Band.AppearanceHeader.Options.UseBackColor)
				FillBandPanelBackground(bandInfo.Band.AppearanceHeader.BackColor, bandInfo.Bounds);
		}

		#endregion

		#region Drawing Basics
		/// <summary>
		/// Fills the cell background with specified color
		/// </summary>
		/// <param name="backColor"></param>
		/// <param name="gridCellBounds"></param>
		protected virtual void FillCellEditBackground(Color backColor, Rectangle gridCellBounds)
		{
			FillRectangle(backColor, gridCellBounds);
		}

		/// <summary>
		/// Fills the band panel background
		/// </summary>
		/// <param name="backColor"></param>
		/// <param name="bandPanelRect"></param>
		protected virtual void FillBandPanelBackground(Color backColor, Rectangle bandPanelRect)
		{
			FillRectangle(backColor, bandPanelRect);
		}
		#endregion

		#region Draw Custom Row

		/// <summary>
		/// Draws the horizontal line under each cell
		/// </summary>
		/// <param name="e"></param>
		protected virtual void EndDrawCustomRow(DrawCustomRowArgs e)
		{
			// Group rows and any other non-data rows yield null here and get no under-cell lines.
			GridDataRowInfo row = ViewInfo.RowsInfo.GetInfoByHandle(e.RowHandle) as GridDataRowInfo;
			if (row == null) return;
			Rectangle lineRect = ViewInfo.CalcCellHorizontalLine(row.TotalBounds);
			foreach (GridCellInfo cell in row.Cells)
			{
				if (!shouldDrawRegularRowCell(cell))
					continue;

				// The line keeps the row's vertical position and takes its horizontal span from
				// each cell in turn.
				lineRect.X = cell.Bounds.X;
				lineRect.Width = cell.Bounds.Width;

				Rectangle clip;
				// The clip comes from the column's fixed range, so a line under a scrolled cell is
				// not drawn over fixed columns.
				if (!IsNeedDrawRect(lineRect) || !ViewInfo.ShouldDraw(cell.ColumnInfo, lineRect, out clip))
					continue;
				using (ClippingHelper.SetClipping(this, clip))
					DrawCustomLineUnderCells(new DrawRowCellArgs(cell), lineRect);
			}
		}

		/// <summary>
		/// Draws the line that lies under the cell
		/// </summary>
		/// <param name="args"></param>
		/// <param name="lineRectangle"></param>
		protected virtual void DrawCustomLineUnderCells(DrawRowCellArgs args, Rectangle lineRectangle)
		{
		}

		#endregion

		#region Band Panel

		/// <summary>
		/// Draws the horizontal line under the column header cells, trying to conceal the effect of sizer line
		/// </summary>
		protected virtual void DrawBandPanelBottomLines()
		{
			// The band panel bottom line is filled with the divider colour first; the row-header
			// part is then painted over in the header divider colour.
			Rectangle lineRect = ViewInfo.CalcCellHorizontalLine(ViewInfo.ViewRects.BandPanel);
			if (!IsNeedDrawRect(lineRect)) return;
			FillBandPanelBackground(View.GetCellLineColor(), lineRect);

			GridColumnInfoArgs rowHeadersColumnInfo = RowHeadersColumnInfo;
			DrawBandPanelHeaderBottomLine(lineRect, rowHeadersColumnInfo);
		}
		#endregion

		#region Draw Grid border lines

		/// <summary>
		/// Draws the grid lines around
		/// </summary>
		protected virtual void DrawGridBorder()
		{
			drawBorder(ViewInfo.ViewRects.Bounds, View.TableStyle.TableBorderColor, ViewInfo.CellBorderWidth);
		}

		#endregion

		#region Draw empty cells

		/// <summary>
		/// Draws the empty rows
		/// </summary>
		protected virtual void DrawEmptyRowCell(GridColumnInfoArgs columnInfo, Rectangle cellBounds, AppearanceObject rowAppearance)
		{
			// Row-header cells take the header back colour and the header line colour instead of
			// the row's alternating colour.
			bool isRowHeader = IsRowHeaderColumn(columnInfo.Column);
			Color backgroundColor = isRowHeader ?
				View.TableStyle.HeaderBackColor : rowAppearance.GetBackColor();
			FillRectangle(backgroundColor, cellBounds);
			DrawCellLines(columnInfo, cellBounds, isRowHeader);
		}
		#endregion

		#region utility methods
		/// <summary>
		/// Determines is the specified column a row header or not
		/// </summary>
		/// <param name="column"></param>
		/// <returns></returns>
		protected virtual bool IsRowHeaderColumn(GridColumn column)
		{
			return View.IsHeaderColumn(column);
		}

		/// <summary>
		/// Draws the cells line
		/// </summary>
		/// <param name="columnInfo">Codomain of the required cell</param>
		/// <param name="cellBounds">rect of cell line</param>
		/// <param name="isRowHeader">True if cell is a row header</param>
		protected virtual void DrawCellLines(GridColumnInfoArgs columnInfo, Rectangle cellBounds, bool isRowHeader)
		{
			Color color = View.GetCellLineColor(isRowHeader);
			drawHorizontalCellLine(cellBounds, color);
			// No vertical line is drawn where a fixed line already sits on the right side of the
			// column.
			if (!ViewInfo.HasFixedLineOnRightSide(columnInfo))
				drawVerticalCellLine(cellBounds, color);
		}

		/// <summary>
		/// Draws the left fixed line of the given row.
		/// </summary>
		/// <param name="rowBounds">The bounds of given row</param>
		protected virtual void DrawFixedLeftLine(Rectangle rowBounds)
		{
			Rectangle fixedLeftLineRect = ViewInfo.GetFixedLeftLineRect(rowBounds);
			if (fixedLeftLineRect.IsEmpty || !IsNeedDrawRect(fixedLeftLineRect)) return;
			Color lineColor = View.GetCellLineColor(false);
			FillRectangle(lineColor, fixedLeftLineRect);
		}

		/// <summary>
		/// Draws the selection rectangle if it intersects the specified cell
		/// </summary>
		/// <param name="selectionRect">The bounds of selected elements (row, column, area)</param>
		/// <param name="infoToClip">The bounds of cell or column-column header or band-band header to clip</param>
		/// <param name="borderWidth">The width of draw border</param>
		/// <param name="borderColor"></param>
		protected virtual void DrawClippedSelectionFrame(Rectangle selectionRect, HeaderObjectInfoArgs infoToClip,
			int borderWidth, Color borderColor)
		{
			if (infoToClip == null) return;
			Rectangle clipRect;
			// The frame is widened by its border width before testing, so a frame whose line just
			// overlaps the column is still drawn.
			Rectangle selectionRectAdjustedByBorderWidth = ViewInfo.AdjustRectangleByBorderWidth(selectionRect, borderWidth, false);
            // The clip comes from the header's fixed range, which keeps the frame of a scrolled
            // element from painting over fixed columns.
            if (!ShouldDraw(infoToClip, selectionRectAdjustedByBorderWidth, out clipRect)) return;
			using (ClippingHelper.SetClipping(this, clipRect))
				DrawSelectionFrame(selectionRect, borderWidth, borderColor);
		}

        /// <summary>
        /// Draws the selection rectangle if it intersects the specified cell
        /// </summary>
        /// <param name="selectionRect">The bounds of selected elements (row, column, area)</param>
        /// <param name="infoToClip">The bounds of cell or column-column header or band-band header to clip</param>
        /// <param name="borderColor"></param>
        protected void DrawClippedSelectionFrame(Rectangle selectionRect, HeaderObjectInfoArgs infoToClip,
			Color borderColor)
		{
			DrawClippedSelectionFrame(selectionRect, infoToClip, ViewInfo.CellBorderWidth, borderColor);
		}

		/// <summary>
		/// Draws the drag row insert rectangle
		/// </summary>
		protected virtual void DrawDragRowInsertRectangle()
		{
			Rectangle rowInsertRect = ViewInfo.RowInsertRect;
			if (rowInsertRect.IsEmpty) return;
			Color borderColor = View.TableStyle.DragRowInsertPositionColor;
			
			DrawBorder(rowInsertRect, borderColor);
		}
		#endregion

		#region Draw Rows
		/// <summary>
		/// Draws the rows
		/// </summary>
		protected virtual void DrawRows()
		{
			// When the rows area is outside the updated region, neither the rows nor the filler
			// rows are drawn.
			if (!IsNeedDrawRect(ViewInfo.ViewRects.Rows)) return;
			int rowCount = ViewInfo.RowsInfo.Count;
			for (int i = 0; i < rowCount; i++)
			{
				GridRowInfo rowInfo = ViewInfo.RowsInfo[i];
				drawRow(rowInfo);
			}
			drawEmptyRows();
		}

		/// <summary>
		/// Draws the left cell (Row header) lines
		/// </summary>
		protected virtual void DrawRowHeaderLines(GridRowInfo rowInfo)
		{
			DrawRowHeaderLines(rowInfo, RowHeadersColumnInfo);
		}

		#endregion

		#region Draw selection blocks

		/// <summary>
		/// Draws the four lines of selection frame
		/// </summary>
		/// <param name="selectionRect">Bounds of selection frame</param>
		/// <param name="borderWidth">The width of the line</param>
		/// <param name="borderColor"></param>
		protected virtual void DrawSelectionFrame(
			Rectangle selectionRect, int borderWidth, Color borderColor)
		{
			drawBorder(selectionRect, borderColor, borderWidth);
		}

		/// <summary>
		/// Calculates the new clipping rectangle for the selection frame based on infoToClip's FixedRange member value
		/// </summary>
		/// <param name="infoToClip">The header object info</param>
		/// <param name="selectionRect">The selection frame bounds</param>
		/// <param name="clipRect">The new clipping rectangle calculated</param>
        /// <returns>True if clipping rectangle is calculated successfully, otherwise false</returns>
		protected bool ShouldDraw(HeaderObjectInfoArgs infoToClip, Rectangle selectionRect,
									out Rectangle clipRect)
		{
			bool shouldDraw = false;
			clipRect = Rectangle.Empty;
            
            // The fixed-range update is always ended in the finally block, even when ShouldDraw
            // throws.
            ViewInfo.BeginUpdateFixedRangeForSelectionFrame();
            try
            {
                // Header types other than bands and columns leave shouldDraw false, so no frame is
                // drawn.
                if (infoToClip is GridBandInfoArgs)
                    shouldDraw = ViewInfo.ShouldDraw((GridBandInfoArgs)infoToClip, selectionRect, out clipRect);
                else if (infoToClip is GridColumnInfoArgs)
                    shouldDraw = ViewInfo.ShouldDraw((GridColumnInfoArgs)infoToClip, selectionRect, out clipRect);
            }
            finally
            {
                ViewInfo.EndUpdateFixedRangeForSelectionFrame();
            }
			return shouldDraw;
		}

		#endregion

		#region draw methods
		/// <summary>
		/// Draws the border of the specified Rect
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="color"></param>
		protected void DrawBorder(Rectangle rect, Color color)
		{
			drawBorder(rect, color, 1);
		}

		/// <summary>
		/// Draws the row header lines.
		/// </summary>
		/// <param name="rowInfo"></param>
		/// <param name="columnInfo">The column info for computing the bounds of the drawing area.</param>
		protected void DrawRowHeaderLines(GridRowInfo rowInfo, GridColumnInfoArgs columnInfo)
		{
			if (columnInfo == null)
				return;

			Rectangle headerRowRect = ViewInfo.CalcRowCellBounds(rowInfo.TotalBounds, columnInfo);
			if (!IsNeedDrawRect(headerRowRect)) return;

			DrawCellLines(columnInfo, headerRowRect, true);
		}

		/// <summary>
		/// Draws the bottom band panel header line
		/// </summary>
		/// <param name="bottomLineRect">The rect of the band panel bottom line</param>
		/// <param name="columnInfo">The column header info for computing band panel bottom line bounds</param>
		protected void DrawBandPanelHeaderBottomLine(Rectangle bottomLineRect, GridColumnInfoArgs columnInfo)
		{
			if (columnInfo == null) return;

			Rectangle headerLineRect = ViewInfo.CalcRowCellBounds(bottomLineRect, columnInfo);
			if(headerLineRect.IsEmpty) return;

			Rectangle headerHorizontalLineRect = ViewInfo.CalcCellHorizontalLine(headerLineRect);
			if (!IsNeedDrawRect(headerHorizontalLineRect))
				return;
			FillBandPanelBackground(View.GetCellLineColor(true), headerHorizontalLineRect);
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Updates the view info.
		/// </summary>
		private void updateViewInfo()
		{
			ViewInfo = (View.GetViewInfo() as GridViewInfo).EnsureValueNotNull(
				"View should contain view info as the GridViewInfo class.");
		}
		/// <summary>
		/// Draws the row
		/// </summary>
		/// <param name="rowInfo"></param>
		private void drawRow(GridRowInfo rowInfo)
		{
			// Group rows and rows outside the updated region are skipped.
			if (!IsNeedDrawRect(rowInfo.TotalBounds) || rowInfo.IsGroupRow) return;
			GridDataRowInfo gridRowInfo = rowInfo as GridDataRowInfo;
			if (gridRowInfo == null) return;
			// The row's info is updated before its clip bounds are computed.
			ViewInfo.UpdateBeforePaint(rowInfo);
			Rectangle rowClipRect = ViewInfo.CalcRowClipBounds(rowInfo, rowInfo.TotalBounds);
			using (ClippingHelper.SetClipping(this, rowClipRect))
			{
				// Cells go first and lines after, so the lines lie over the cell backgrounds.
				drawRegularRow(gridRowInfo);
				drawRowLines(gridRowInfo);
			}

			// The right filler cell and the under-cell lines are drawn outside the row clip.
			drawRowRightEmptyCell(rowInfo);
			EndDrawCustomRow(new DrawCustomRowArgs(rowInfo));
		}

		/// <summary>
		/// Draws the cells containing no merged ones, no empty and no images
		/// </summary>
		/// <param name="rowInfo"></param>
		private void drawRegularRow(GridDataRowInfo rowInfo)
		{
			int cellCount = rowInfo.Cells.Count;
			for (int i = 0; i < cellCount; i++)
			{
				GridCellInfo cell = rowInfo.Cells[i];
				if (cell.ColumnInfo.Type == GridColumnInfoType.ColumnBody)
					drawRegularRowCell(cell);
			}
		}

		/// <summary>
		/// Draws usual, not empty and no merged cell
		/// </summary>
		/// <param name="cellInfo"></param>
		private void drawRegularRowCell(GridCellInfo cellInfo)
		{
			if (!shouldDrawRegularRowCell(cellInfo))
				return;

			Rectangle clip;
			if (!IsNeedDrawRect(cellInfo.Bounds) ||
				!ViewInfo.ShouldDraw(cellInfo.ColumnInfo, cellInfo.Bounds, out clip))
				return;

			ViewInfo.UpdateCellAppearance(cellInfo);
			if (IsRowHeaderColumn(cellInfo.Column))
				cellInfo.Appearance.Assign(View.GetRowHeaderAppearance(cellInfo.RowHandle));

			using (ClippingHelper.SetClipping(this, clip))
				DrawRowCell(cellInfo);
		}

		private static bool shouldDrawRegularRowCell(GridCellInfo cellInfo)
		{
			// Merged cells, the shared empty cell and zero-size cells are not drawn as regular
			// cells.
			return cellInfo.MergedCell == null &&
				cellInfo != GridCellInfo.EmptyCellInfo
			    && !cellInfo.Bounds.IsEmpty;
		}

		/// <summary>
		/// Draws the cells in grid depending on its type 
		/// </summary>
		private  void drawRowCell(GridCellInfo cellInfo)
		{
			DrawCustomRowCellArgs eCustomDraw = drawCustomRowCell(cellInfo);
			// When custom drawing handled the cell, nothing more is painted; when only the
			// background was handled, the fill is skipped but the button and editor are still
			// drawn.
			if (eCustomDraw.Handled) return;
			if (!eCustomDraw.IsBackgroundHandled)
				FillCellEditBackground(eCustomDraw.Appearance.GetBackColor(), cellInfo.Bounds);

			drawRowHeaderCellButton(cellInfo);

			BaseEditViewInfo editViewInfo = ViewInfo.DoRequestCellEditViewInfo(cellInfo);
			// With no editor view info, only the background and button are shown.
			if (editViewInfo == null) return;

			editViewInfo.IsCellSelected = isCellSelected(cellInfo);
			DrawCellEdit(cellInfo, eCustomDraw, editViewInfo);
		}

		private bool isCellSelected(GridCellInfo cellInfo)
		{
			bool invertedSelection = !View.IsMultiSelect && View.OptionsSelection.InvertSelection;
			bool isCellMultiSelected = cellInfo.State.HasFlag(GridRowCellState.Selected)
				&& cellInfo.State.HasFlag(GridRowCellState.RowMultiSelected);
			bool isRowFocused = cellInfo.State.HasFlag(GridRowCellState.RowFocused);
			bool isCellFocused = cellInfo.State.HasFlag(GridRowCellState.CellFocused);

			// Without inverted selection, a cell shows as selected when it is the focused cell of
			// the focused row and not multi-selected. With inverted selection, which applies only
			// outside multi-select, a multi-selected cell shows as selected instead.
			return isRowFocused && !isCellMultiSelected && isCellFocused && !invertedSelection
				|| (isCellMultiSelected && invertedSelection);
		}

		private DrawCustomRowCellArgs drawCustomRowCell(GridCellInfo cellInfo)
		{
			DrawCustomRowCellArgs eCustomDraw = new DrawCustomRowCellArgs(cellInfo);
			DrawCustomRowCell(eCustomDraw);
			return eCustomDraw;
		}

		/// <summary>
		/// Draws the lines and row header lines of specified row.
		/// </summary>
		/// <param name="rowInfo">The row info.</param>
		private void drawRowLines(GridRowInfo rowInfo)
		{
			drawLines(rowInfo.Lines);
			DrawRowHeaderLines(rowInfo);
			DrawFixedLeftLine(rowInfo.TotalBounds);
		}

		private void drawRowHeaderCellButton(GridCellInfo cellInfo)
		{
			if (cellInfo.CellButtonRect.IsEmpty)
			{
				return;
			}

			if (View.CanHaveRowHeaderCustomButton(cellInfo.Column))
			{
				var button = View.GetRowHeaderCustomButton(cellInfo.RowHandle);
				Image image = View.DrawingObjects.GetTableButton(null, button, cellInfo.CellButtonRect);
				if (image != null)
				{
					// The image is centred inside the button rectangle at its own size, not
					// stretched to fit.
					Rectangle r = MathUtilities.Inscribe(cellInfo.CellButtonRect, image.Size, ContentAlignment.MiddleCenter);
					DrawImage(image, r.X, r.Y);
				}
			}
		}
		
		/// <summary>
		/// Draws the empty rows after the grid
		/// </summary>
		private void drawEmptyRows()
		{
			if (!IsNeedDrawRect(ViewInfo.ViewRects.EmptyRows)) return;
			// Filler rows continue the alternation of the last real row. For example, with 3
			// visible rows the first filler row is even.
			bool isEvenRow = ViewInfo.RowsLoadInfo.VisibleRowCount % 2 == 1;
			Rectangle emptyRowsRect = ViewInfo.ViewRects.EmptyRows;
			Rectangle emptyRowRect = emptyRowsRect;
			// The row pitch includes the horizontal line width only when horizontal lines are
			// shown. For example, a min height of 20 and a border of 1 give a step of 21.
			var borderSize = View.ShowHorizontalLines ? ViewInfo.CellBorderWidth : 0;
			emptyRowRect.Height = ViewInfo.MinRowHeight + borderSize;
			emptyRowRect.Y = emptyRowsRect.Y;
			// The last filler row may extend below the empty area; drawing there relies on
			// clipping.
			while (emptyRowRect.Y < emptyRowsRect.Bottom)
			{
				drawEmptyRow(emptyRowRect, isEvenRow);
				isEvenRow = !isEvenRow;
				emptyRowRect.Y += emptyRowRect.Height;
			}
		}

		/// <summary>
		/// Draws the cells of the specified empty Row
		/// </summary>
		/// <param name="bounds"></param>
		/// <param name="isEvenRow"></param>
		private void drawEmptyRow(Rectangle bounds, bool isEvenRow)
		{
			if (!IsNeedDrawRect(bounds)) return;
			AppearanceObject rowAppearance = View.GetRowDefaultAppearance(isEvenRow);
			GridColumnsInfo columnsInfo = ViewInfo.ColumnsInfo;
			for (int i = 0; i < columnsInfo.Count; i++)
			{
				GridColumnInfoArgs columnInfo = columnsInfo[i];
				if (columnInfo.Type != GridColumnInfoType.ColumnBody) continue;

				Rectangle headerRowRect = ViewInfo.CalcRowCellBounds(bounds, columnInfo);
				Rectangle clip;
				if (!IsNeedDrawRect(headerRowRect) || 
					!ViewInfo.ShouldDraw(columnInfo, headerRowRect, out clip))
					continue;
				using (ClippingHelper.SetClipping(this, clip))
					DrawEmptyRowCell(columnInfo, headerRowRect, rowAppearance);
			}

			DrawFixedLeftLine(bounds);
			drawRowRightEmptyCell(bounds, rowAppearance.GetBackColor());
		}
		
		/// <summary>
		/// Draws the empty cell at the right side of the grid, that is not drawed with specified automatically
		/// </summary>
		private void drawRowRightEmptyCell(GridRowInfo rowInfo)
		{
			drawRowRightEmptyCell(rowInfo.TotalBounds, View.GetEmptyCellBackColor(rowInfo.RowHandle));
		}

		private void drawRowRightEmptyCell(Rectangle rowTotalBounds, Color backColor)
		{
			Rectangle clipRect = ViewInfo.CalcRowRightEmptyCellRect(rowTotalBounds);
			if (!IsNeedDrawRect(clipRect)) return;

			FillRectangle(backColor, clipRect);
			drawHorizontalCellLine(clipRect, View.GetCellLineColor());
			// The right filler cell gets a vertical line on its left edge only when the last
			// visible column is fixed left.
			if (ViewInfo.LastVisibleAndFixedLeftColumn == null)//last visible column is not fixed left
				return;
			//little bit of hack, using clip rect as line rect
			clipRect.Width = ViewInfo.CellBorderWidth;
			Color borderColor = View.GetCellLineColor();
			drawVerticalCellLine(clipRect, borderColor);
		}

		/// <summary>
		/// Draws the band panel and band cells
		/// </summary>
		private void drawBandPanel()
		{
			if (!View.OptionsView.ShowBands)
				return;
			var bandPanelClipRect = ViewInfo.ViewRects.BandPanel;
			if (!IsNeedDrawRect(bandPanelClipRect)) return;
			FillBandPanelBackground(View.TableStyle.HeaderBackColor, bandPanelClipRect);
			foreach (GridBandInfoArgs bandInfo in ViewInfo.BandsInfo)
			{
				var bandRectangle = bandInfo.Bounds;
				var bandPanelRect = ViewInfo.ViewRects.BandPanel;
				// Every band is stretched to the full panel height, so child bands are clipped
				// against the whole panel.
				bandRectangle.Height = bandPanelRect.Height;
				Rectangle clipRect;
				if (ViewInfo.ShouldDraw(bandInfo, bandRectangle, out clipRect))
				{
					using (ClippingHelper.SetClipping(this, clipRect))
						drawBand(bandInfo);
				}
			}
			
			DrawBandPanelBottomLines();
		}


		/// <summary>
		/// Draws the band panel cells recursively
		/// </summary>
		/// <param name="bandInfo"></param>
		private void drawBand(GridBandInfoArgs bandInfo)
		{
			// Row-header bands are skipped, and so are their children.
			if (bandInfo.Type == GridColumnInfoType.RowHeader) return;
			ViewInfo.DoCalcBandInfoState(bandInfo);
			DrawBandPanelBackground(bandInfo);
			DrawBandCore(bandInfo);

			if (!bandInfo.HasChildren) return;
			foreach (GridBandInfoArgs child in bandInfo.Children)
			{
				// Parents are painted before their children, so child bands draw over the parent's
				// area.
				drawBand(child);
			}
		}

		/// <summary>
		/// Draws the frame of the selection blocks
		/// </summary>
		private void drawSelection()
		{
			if (View.SelectedBand != null)
			{
				GridBandInfoArgs grBandInfo = ViewInfo.BandsInfo.FindBand(View.SelectedBand);
				DrawClippedSelectionFrame(ViewInfo.BandSelectionRect, grBandInfo, View.TableStyle.SelectionBackColor);
			}

			if (View.SelectedColumn != null)
			{
				GridColumnInfoArgs columnInfo = ViewInfo.ColumnsInfo[View.SelectedColumn];
				DrawClippedSelectionFrame(ViewInfo.ColumnSelectionRect, columnInfo, View.TableStyle.SelectionBackColor);
			}

			// Row multi-selection frames are drawn without clipping to fixed columns.
			foreach (Rectangle rowSelectionRect in ViewInfo.RowMultiSelectionRects)
				DrawSelectionFrame(rowSelectionRect, ViewInfo.CellBorderWidth, View.TableStyle.SelectionBackColor);

			DrawFocusedCellSelection(MonitorGridStyle.DefaultFocusedCellBorderColor);
		}

		protected virtual void DrawFocusedCellSelection(Color borderColor)
		{
			if (View.DrawFocusedCellSelection)
			{
				GridColumnInfoArgs focusedColumnInfo = ViewInfo.ColumnsInfo[View.FocusedColumn];
				DrawClippedSelectionFrame(ViewInfo.FocusedCellRect, focusedColumnInfo, borderColor);
			}
		}

		/// <summary>
		/// Draws the line
		/// </summary>
		/// <param name="linesInfo"></param>
		private void drawLines(IndentInfoCollection linesInfo)
		{
			foreach (IndentInfo lineInfo in linesInfo)
				drawLine(lineInfo);
		}

		/// <summary>
		/// Draws the line
		/// </summary>
		/// <param name="lineInfo"></param>
		private void drawLine(IndentInfo lineInfo)
		{
			AppearanceObject appearance = lineInfo.Appearance;
			// Lines without an appearance use the table border colour.
			Color color = appearance == null ? View.TableStyle.TableBorderColor : appearance.GetBackColor();
			FillRectangle(color, lineInfo.Bounds);
		}
		
		/// <summary>
		/// Draws the border of the grid
		/// </summary>
		/// <param name="rect">Rectangle bounds</param>
		/// <param name="color">Border color</param>
		/// <param name="borderWidth">Border width</param>
		private void drawBorder(Rectangle rect, Color color, int borderWidth)
		{
			if (!IsNeedDrawRect(rect)) return;
			// One pixel is taken from the width and height so the outline stays inside the
			// rectangle. For example, a 100x20 rect is outlined as 99x19; rects 1 pixel wide or
			// high draw nothing.
			rect.Width --;
			rect.Height--;
			if (rect.Width < 1 || rect.Height < 1) return;
			DrawRectangle(color, rect, borderWidth);
		}


		/// <summary>
		/// Draws the horizontal line under the cell
		/// </summary>
		private void drawHorizontalCellLine(Rectangle cellBounds, Color color)
		{
			if (!View.ShowHorizontalLines) return;
			Rectangle lineRect = ViewInfo.CalcCellHorizontalLine(cellBounds);
			FillRectangle(color, lineRect);
		}

		/// <summary>
		/// Draws the vertical line to the right of the cell
		/// </summary>
		private void drawVerticalCellLine(Rectangle cellBounds, Color color)
		{
			if (!View.ShowVerticalLines) return;
			Rectangle lineRect = ViewInfo.CalcCellVerticalLine(cellBounds);
			FillRectangle(color, lineRect);
		}

		#endregion

		//here protected access started
		/// <summary>
		/// Draws the string in specified bounds using specified appearance
		/// </summary>
		/// <param name="text"></param>
		/// <param name="appearance"></param>
		/// <param name="bounds"></param>
		protected abstract void DrawText(string text, AppearanceObject appearance, Rectangle bounds);

		/// <summary>
		/// Draws an image
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		protected abstract void DrawImage(Image icon, int x, int y);

		/// <summary>
		/// Fill the rectangle with specified color
		/// </summary>
		/// <param name="color"></param>
		/// <param name="rect"></param>
		protected abstract void FillRectangle(Color color, Rectangle rect);

		/// <summary>
		/// Draws a rectangle with the specified line width
		/// </summary>
		/// <param name="color"></param>
		/// <param name="rect"></param>
		/// <param name="lineWidth"></param>
		protected abstract void DrawRectangle(Color color, Rectangle rect, int lineWidth = 1);

		/// <summary>
		/// Draws the column header specifying GridColumnInfo structure
		/// </summary>
		/// <param name="bandInfo"></param>
		protected abstract void DrawBandCore(GridBandInfoArgs bandInfo);

		/// <summary>
		/// Draws a regular cell such as a text box
		/// </summary>
		/// <param name="cellInfo"></param>
		/// <param name="customDrawArgs"></param>
		/// <param name="editViewInfo"></param>
		protected abstract void DrawCellEdit(GridCellInfo cellInfo, DrawCustomRowCellArgs customDrawArgs,
												 BaseEditViewInfo editViewInfo);

		/// <summary>
		/// Does the rect intersect the updated grid's part
		/// </summary>
		/// <param name="rect">Rectangle bounds</param>
		/// <returns></returns>
		protected abstract bool IsNeedDrawRect(Rectangle rect);

		#region Fields

		/// <summary>
		/// The view this painter paints
		/// </summary>
		protected readonly GridView View;

		#endregion
	}
}
