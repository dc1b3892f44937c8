/*
 * Paints a banded monitor grid: cell backgrounds, text, order icons, histograms, high/low marks,
 * header highlights and separators, using values taken from monitor rows, columns and cells.
 * DrawRows fills a row-handle map for one drawing pass so that getRow can find each visible row
 * without asking the grid control, and clears the map when the pass ends. DrawRowCell sets
 * per-cell flags (drop target, rejected notification) around the base drawing, which calls
 * DrawCustomRowCell, and that method picks a symbol, button, working-order, user-value or price
 * drawing path. Background and text colors come from ordered chains of static checks that return
 * the first non-empty color and end with the basic formatting of the column and then the row.
 * Subclasses supply shape drawing and string measuring.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Serialization.Attributes;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Market.UI.Accessories.Framework;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.ComponentsContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using GridControl=QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.GridControl;
using GridView=QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint.GridView;
using ButtonState=QUAREVIA.Framework.UI.Controls.Button.ButtonState;
using PriceDisplayHintProvider = QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
	/// <summary>
	/// Painter base class for contains common methods for drawing
	/// </summary>
	internal abstract class GridPainterMonitorBase : GridPainterEditorBase
	{
		#region Public interface

		/// <summary>
		/// Default horizontal alignments that GetDefaultAlignment chooses between by column type;
		/// any column that matches none of the special filters gets Far.
		/// </summary>
		public const HorzAlignment DEFAULT_DATA_CELL_ALIGNMENT = HorzAlignment.Far;
		public const HorzAlignment DEFAULT_CONDITION_CELL_ALIGNMENT = HorzAlignment.Center;
		public const HorzAlignment DEFAULT_TRADING_BUTTON_CELL_ALIGNMENT = HorzAlignment.Center;
		public const HorzAlignment DEFAULT_USER_VALUE_CELL_ALIGNMENT = HorzAlignment.Near;

		/// <summary>
		/// Mix factor passed to ColorUtilities.MixColors when a symbol status back color is blended
		/// into the selection back color in CalculateSymbolCellColors.
		/// </summary>
		private const float HIGHLIGHTED_HEADER_SELECTION_OVERLAY_OPACITY = 0.15f;
		/// <summary>
		/// When a new high/low bar is drawn with a border and is shorter than this many pixels,
		/// drawNewHighLow raises it by 2 pixels and makes it 2 pixels taller.
		/// </summary>
		private const int MIN_NEW_HIGH_LOW_RECTANGLE_HEIGHT = 4;
		/// <summary>
		/// Thickness in pixels of the strip that drawHighLowPriceIndicatorAbove and
		/// drawHighLowPriceIndicatorBelow paint along the top or bottom edge of a price cell.
		/// </summary>
		private const int HIGH_LOW_PRICES_INDICATOR_HEIGHT = 2;
		private const int FOCUSED_CELL_BORDER_WIDTH = 3;

		/// <summary>
		/// Maps grid row handles to data-source rows. It holds entries only while DrawRows is
		/// running; at any other time it is empty and getRow asks the grid control for each row.
		/// </summary>
		private readonly IDictionary<int, IPortfolioMonitorRow> _dataSourceRowsMap = new Dictionary<int, IPortfolioMonitorRow>();

		protected GridPainterMonitorBase(GridControl gridControl, GridView view) : base(view)
		{
			// The grid control is checked by the argument helper and then stored; nearly every
			// drawing method reads rows, columns, styles and notification managers through it.
			this.GridControl = gridControl.EnsureArgumentNotNull("gridControl");
		}

		/// <summary>
		/// Determines if currently drawing cell is a drop target cell.
		/// </summary>
		protected bool IsDropTargetCellDrawing
		{ get; private set; }

		/// <summary>
		/// Determines if currently drawing working order cell has rejection notification
		/// </summary>
		protected bool IsCurrentCellHasRejectedNotification
		{ get; private set; }

		public static HorzAlignment GetDefaultAlignment(IPortfolioMonitorColumn column)
		{
			// The first filter that matches decides the result, so a column matching several
			// filters gets the alignment of the earliest check: condition, then trading button,
			// then user value.
			column.VerifyArgumentNotNull("column");
			if (column.Match(ColumnTypeFilter.ConditionColumnFilter))
				return DEFAULT_CONDITION_CELL_ALIGNMENT;
			if (column.Match(ColumnTypeFilter.TradingButtonColumnFilter))
				return DEFAULT_TRADING_BUTTON_CELL_ALIGNMENT;
			if (column.Match(ColumnTypeFilter.UserValueColumnFilter))
				return DEFAULT_USER_VALUE_CELL_ALIGNMENT;
			return DEFAULT_DATA_CELL_ALIGNMENT;
		}

		/// <summary>
		/// Gets row basic formatting group. When parent row is not null we take format from parent row (priority).
		/// </summary>
		/// <param name="row"> Monitor row. </param>
		/// <returns> Row basic formatting group. Can be null. </returns>
		public static BasicFormattingGroup GetRowBasicFormattingGroup(IPortfolioMonitorRow row)
		{
			// A null row gives no group, which callers such as CalculateDataCellCustomBackground
			// treat as "no row formatting".
			if (row == null)
				return null;
			// A parent's formatting counts only when the parent has a context and its group is
			// applied; otherwise the row's own group is returned as is, even if it is null or not
			// applied.
			IPortfolioMonitorRow parentRow = row.ParentRow;
			if (parentRow == null || parentRow.Context == null
				|| !VisualParameters.IsGroupApplied(parentRow.Context.Parameters.BasicFormatting))
			{
				return row.Context == null ? null : row.Context.Parameters.BasicFormatting;
			}

			// The parent group is applied here; when the child has no applied group of its own,
			// the parent's group is used alone.
			if (row.Context == null || !VisualParameters.IsGroupApplied(row.Context.Parameters.BasicFormatting))
				return parentRow.Context.Parameters.BasicFormatting;

			// Both groups are applied, so they are combined, with the row's own group passed first
			// and the parent's group second.
			return BasicFormattingGroup.GetCombinedAppliedFormatting(row.Context.Parameters.BasicFormatting, parentRow.Context.Parameters.BasicFormatting);
		}

		/// <summary>
		/// Get <see cref="BasicFormattingGroup" /> of a monitor cell or marked by <see cref="IPortfolioMonitorColumn" />.
		/// </summary>
		/// <param name="column"> Data source column. </param>
		/// <param name="row"> Data source row. </param>
		/// <param name="cell"> Monitor cell. </param>
		/// <returns> <see cref="BasicFormattingGroup" />. Can be null. </returns>
		public static BasicFormattingGroup GetCellBasicFormattingGroup(
			IPortfolioMonitorColumn column,
			IPortfolioMonitorRow row,
			IVisualParametersContextProvider cell)
		{
			// The column and row groups are merged first, then combined with the cell's own
			// applied group, which is passed as the first argument.
			BasicFormattingGroup groupFromConditionColumn = MergeAndGetActiveGroup(column, row);
			return BasicFormattingGroup.GetCombinedAppliedFormatting(GetBasicFormattingGroup(cell), groupFromConditionColumn);
		}

		/// <summary>
		/// Get <see cref="BasicFormattingGroup" /> of a monitor cell.
		/// </summary>
		/// <param name="contextProvider"> <see cref="IVisualParametersContextProvider" />. Can be null. </param>
		/// <returns> <see cref="BasicFormattingGroup" />. </returns>
		public static BasicFormattingGroup GetBasicFormattingGroup(IVisualParametersContextProvider contextProvider)
		{
			// Returns null unless a context exists and its group is applied, so callers can pass
			// the result straight to GetCombinedAppliedFormatting or test it for null.
			if (contextProvider == null || contextProvider.Context == null || !VisualParameters.IsGroupApplied(contextProvider.Context.Parameters.BasicFormatting))
				return null;

			return contextProvider.Context.Parameters.BasicFormatting;
		}

		public static Tuple<Color, Color> CalculateDataCellColors(
			IPortfolioMonitorRow row,
			IPortfolioMonitorColumn column,
			MonitorGridStyle monitorGridStyle,
			Color rowBackColor)
		{ 
			// The back color is the column's active basic formatting back color, or the given row
			// color when the column has none or is null. For example, a column with no active back
			// color and a white row gives white.
			Color colFormattingBackColor = column == null ? Color.Empty : getBasicFormattingColor(column);
			colFormattingBackColor = colFormattingBackColor.IsEmpty ? rowBackColor : colFormattingBackColor;

			// The text color is chosen after the back color so that the high contrast correction
			// is made against the back color that will actually be used; it tries the column's
			// fore color, then the row's, then the style's text color.
			Color cellForeColor = calculateBasicFormattingCellTextColor(column, row, monitorGridStyle, colFormattingBackColor);
	
			// The tuple holds the fore color first and the back color second.
			return Tuple.Create(cellForeColor, colFormattingBackColor);
		}

		#endregion

		/// <summary>
		/// Overrides rows drawing for caching all visible rows to dictionary
		/// </summary>
		protected override void DrawRows()
		{
			// Row data for every visible row is collected once per pass, so the many getRow calls
			// made while cells are drawn are dictionary lookups.
			var rowData = GridControl.GetRowData(ViewInfo.RowsInfo);
			try
			{
				foreach (var item in rowData)
				{
					// Dictionary.Add throws on a repeated key, so each grid handle must appear
					// only once in the row data of a pass.
					_dataSourceRowsMap.Add(item.GridHandle, item.Row);
				}
				// The base drawing calls DrawRowCell, DrawCustomRowCell and the line and separator
				// overrides, all of which depend on the map filled above.
				base.DrawRows();
			}
			finally
			{
				// Clearing in finally ensures rows from one pass are never served in a later pass,
				// even when drawing throws.
				_dataSourceRowsMap.Clear();
			}
		}

		/// <summary>
		/// Overrides default drawing for monitor cells.
		/// </summary>
		protected override void DrawRowCell(GridCellInfo cellInfo)
		{
			try
			{
				// The cell is null when the cell value is not a monitor cell; the drop target
				// check and the rejection check still run with that null.
				var cell = cellInfo.CellValue as IPortfolioMonitorCell;
				IsDropTargetCellDrawing = GridControl.IsDropTargetCell(cell);
				// This calls getRow, so it depends on the row map filled by DrawRows when the cell
				// is drawn inside a row pass.
				IsCurrentCellHasRejectedNotification = defineIfCellHasRejectedNotification(cellInfo, cell);

				// The base drawing calls DrawCustomRowCell, which reads the two flags set above to
				// choose drag-and-drop colors and the struck-out rejected display.
				base.DrawRowCell(cellInfo);

				// The drop target border is drawn after the base drawing so that it lies on top of
				// the cell's background and text.
				DrawDropTargetBorder(cellInfo.Bounds);
			}
			finally
			{
				// Both flags are reset in finally so that the next cell, or a failed draw, never
				// inherits a drop target or rejection state.
				IsCurrentCellHasRejectedNotification = false;
				IsDropTargetCellDrawing = false;
			}
		}

		/// <summary>
		/// Overrides drawing of band panel background. Use ExecuteOnColumn instead of GetColumn to handle the case of multiple columns in one band.
		/// </summary>
		/// <param name="bandInfo">GridBandInfoArgs containing band panel info.</param>
		protected override void DrawBandPanelBackground(GridBandInfoArgs bandInfo)
		{
			// When focused row and column highlighting is on and this band holds the focused cell,
			// the header back color (the band's own if set, otherwise the table style's) is
			// brightened and filled in place of the default background.
			if (View.HighlightFocusedRowColumn && View.ContainsFocusedCell(bandInfo.Band))
			{
				var backColor = bandInfo.Band.AppearanceHeader.Options.UseBackColor
									? bandInfo.Band.AppearanceHeader.BackColor
									: View.TableStyle.HeaderBackColor;
				backColor = ColorUtilities.ChangeBrightness(backColor, 50, 20);
				FillBandPanelBackground(backColor, bandInfo.Bounds);
			}
			else if (GridControl.VisualColumnNotificationsManager.HasRunningNotifications)
			{
				// During column notifications only bands with exactly one column are highlighted,
				// because a single data-source column has to be found to read its notification
				// type.
				if (bandInfo.Columns == null || bandInfo.Columns.ColumnsCount != 1)
				{
					base.DrawBandPanelBackground(bandInfo);
					return;
				}
				var firstColumnInfo = bandInfo.Columns.FirstColumnInfo;
				// Columns without a data-source column, and columns with no current notification,
				// keep the default background.
				var dataSourceColumn = GridControl.GetDataSourceColumn(firstColumnInfo.Column);
				// The column currently doesn't contain data source cell, e.g. SymbolColumnInfo
				if (dataSourceColumn == null || VisualColumnNotificationsManager.GetCurrentNotificationType(dataSourceColumn) == NotificationType.None)
				{
					base.DrawBandPanelBackground(bandInfo);
					return;
				}
				// The same brightening as the focused-band case, so a notified column header looks
				// like a focused one.
				var brightColor = ColorUtilities.ChangeBrightness(
						bandInfo.Band.AppearanceHeader.Options.UseBackColor
							? bandInfo.Band.AppearanceHeader.BackColor
							: View.TableStyle.HeaderBackColor,
						50, 20);
				FillBandPanelBackground(brightColor, bandInfo.Bounds);
			}
			else
			{
				base.DrawBandPanelBackground(bandInfo);
			}
		}

		/// <summary>
		/// Need to be overriden because in some cases <see cref="GridView.RowHeadersColumn"/> can be null.
		/// </summary>
		protected override bool IsRowHeaderColumn(GridColumn column)
		{
			// The symbol column counts as a row header column as well, so it is painted like a
			// header even when the view has no RowHeadersColumn.
			return View.IsHeaderColumn(column) || GridControl.IsSymbolColumn(column);
		}

		/// <summary>
		/// Override lines for symbol cells
		/// </summary>
		protected override void DrawRowHeaderLines(GridRowInfo rowInfo)
		{
			// After the default row header lines, the same lines are drawn for the symbol column's
			// info so that symbol cells get header-style lines.
			base.DrawRowHeaderLines(rowInfo);
			var symbolColumn = GridControl.GetSymbolColumn();
			DrawRowHeaderLines(rowInfo, ViewInfo.ColumnsInfo[symbolColumn]);
		}

		/// <summary>
		/// Event raises for each monitor cell in <see cref="GridHitInfo.MonitorCellInfo"/>
		/// which is covered by <see cref="RowsSeparatorRectangle"/>.
		/// </summary>
		protected sealed override void DrawCustomRowCell(DrawCustomRowCellArgs e)
		{

			// A focused row only counts when focused row and column highlighting is on.
			bool isFocusedRow = View.FocusedRowHandle == e.RowHandle &&
								View.HighlightFocusedRowColumn;

			// Header-column cells in the focused row are brightened unless the focus is on the row
			// headers column itself; marking the background as handled stops the later fills in
			// drawDataCell and the working-order helpers from painting over it.
			if (View.IsHeaderColumn(e.Column) && isFocusedRow && View.FocusedColumn != View.RowHeadersColumn)
			{
				var backColor = e.Appearance.GetBackColor();
				backColor = ColorUtilities.ChangeBrightness(backColor, 50, 20);
				FillCellEditBackground(backColor, e.Bounds);
				e.IsBackgroundHandled = true;
			}

			// To avoid unwanted text drawing
			e.CustomDisplayText = string.Empty;
			// Only the regular and price cell path sets this flag; it makes the method draw the
			// text itself at the end.
			bool isHistogramDrawn = false;

			// The drop target background is drawn before the null checks, so it is painted even
			// when the cell or row cannot be found.
			drawDropTargetBackground(e);
			var cell = e.CellValue as IPortfolioMonitorCell;
			// With no monitor cell or no row the method returns with an empty display text, so
			// nothing is written into the cell.
			if (cell == null)
				return;
			var row = getRow(e.RowHandle);
			if (row == null)
				return;
			var dataSourceColumn = GridControl.GetDataSourceColumn(e.Column);
			// In the symbol column, the first child row of a group shows the DOM button appearance
			// and every other row shows the symbol text.
			if (GridControl.IsSymbolColumn(dataSourceColumn))
			{
				if (GridControl.IsFirstChildRow(e.RowHandle))
					drawDomButtonCell(e, row);
				else
					drawSymbolCell(e, cell, row);
			}
			else if (cell is IButtonCell)
			{
				// For a drop target the back color was already set by drawDropTargetBackground, so
				// the computed colors are skipped to keep the drag highlight.
				if (!IsDropTargetCellDrawing)
				{
					var cellBackColor = calculateDataCellCustomBackground(dataSourceColumn, cell, row, null, GridStyle, false);
					// An empty custom background falls back to the row's back color; the text
					// color is then worked out against that final back color.
					cellBackColor = cellBackColor.IsEmpty ? e.RowAppearance.GetBackColor() : cellBackColor;
					e.Appearance.BackColor = cellBackColor;
					e.Appearance.ForeColor = CalculateDataCellTextColor(dataSourceColumn, row, cell, null, GridStyle, cellBackColor);
				}

				// The font comes from the column's group merged with the row's group, so a
				// conditional column can change the button text size.
				var groupFromConditionColumn = MergeAndGetActiveGroup(dataSourceColumn, row);
				e.Appearance.Font = VisualParametersUtils.GetFont(groupFromConditionColumn, GridStyle.FontSizingStyle);

				// Text is put into a buy/sell or RFQ button cell only while that kind of button is
				// hidden, so the cell still shows its value in place of the button.
				if ((dataSourceColumn.Match(ColumnTypeFilter.BuySellButtonColumnFilter)
					&& !GridControl.AreTradeButtonsVisible)
						|| (dataSourceColumn.Match(ColumnTypeFilter.RfqButtonColumnFilter)
					&& !GridControl.AreRfqButtonsVisible))
					drawDataCellText(e, cell);
			}
			else if (cell is IWorkingOrderTradingCell)
			{
				IWorkingOrderTradingCell workingOrderTradingCell = cell as IWorkingOrderTradingCell;
				// While an order is being dragged to change it, the target cell shows the text of
				// the source cell as a preview of where the order will go.
				if (DataSource.ModifyOrderDragDropInfo.IsEmpty == false && GridControl.IsDropTargetCell(cell))
				{
					var sourceWorkingOrderTradingCell = DataSource.ModifyOrderDragDropInfo.SourceCell as IWorkingOrderTradingCell;
					if (sourceWorkingOrderTradingCell != null)
						drawDataCellText(e, sourceWorkingOrderTradingCell);
				}
				else if (workingOrderTradingCell.IsOutOfViewOrdersDisplayMode)
				{
					drawWorkingOrderTradingCellForOutOfViewOrders(e, workingOrderTradingCell);
				}
				else if (workingOrderTradingCell.OrdersCount == 0)
				{
					drawWorkingOrderTradingNotificatedCell(e, workingOrderTradingCell);
					if (IsCurrentCellHasRejectedNotification)
						drawRejectedNotificationIfExists(e);
					else
						drawDataCell(e, cell, row);
				}
				else if (DataSource.ModifyOrderDragDropInfo.IsEmpty == false
					&& GridControl.IsDragSourceCell(cell))
				{
					e.Appearance.BackColor = GridControl.GridStyle.TradingDragDropStyle.SourceCellBackColor;
					drawDataCellText(e, cell, GridControl.GridStyle.TradingDragDropStyle.SourceCellForeColor);
				}
				else if (workingOrderTradingCell.IsAcknowledgeDelayed)
				{
					drawWorkingOrderTradingCell(e, workingOrderTradingCell);
					drawDataCellText(e, cell, GridControl.GridStyle.DisabledTextColor);
				}
				else
				{
					// The notification background comes first; drawWorkingOrderTradingCell then
					// returns early if that background was handled, so the notification colors
					// stay visible.
					drawWorkingOrderTradingNotificatedCell(e, workingOrderTradingCell);
					drawWorkingOrderTradingCell(e, workingOrderTradingCell);
					drawPortfolioMonitorCellText(e, cell);
				}
			}
			else if (dataSourceColumn.Match(ColumnTypeFilter.UserValueColumnFilter))
			{
				// User-value cells take their font from the merged column and row group before the
				// normal data cell drawing.
				var groupFromConditionColumn = MergeAndGetActiveGroup(dataSourceColumn, row);
				e.Appearance.Font = VisualParametersUtils.GetFont(groupFromConditionColumn, GridStyle.FontSizingStyle);
				drawDataCell(e, cell, row);
			}
			else //regular or placeholder price cell
			{
				// Regular and placeholder price cells get the full data cell drawing, then the
				// high/low strips, which read the back color that drawDataCell stored in the
				// appearance.
				drawDataCell(e, cell, row);
				isHistogramDrawn = true;
				drawHighLowPriceIndicator(e, cell);
				e.Handled = true;
			}

			// The drop target text color is applied last so that it overrides every color chosen
			// by the paths above.
			applyDropTargetTextColor(e);
			if (isHistogramDrawn)
			{
				// Only for the price path is the text drawn here directly: price cells get the
				// price-type symbol layout, and other cells draw their display text in the value
				// rectangle.
				var priceMonitorCell = cell as IPriceCell;
				if (priceMonitorCell != null)
					drawPriceCellText(priceMonitorCell, row, e);
				else
					DrawText(e.CustomDisplayText, e.Appearance, e.CellValueRect);
			}
		}

		/// <summary>
		/// Overrides method for prepare trading button for paint.
		/// </summary>
		/// <param name="e">Event args</param>
		/// <param name="properties">Some properties of button</param>
		/// <param name="editorButtonObjectInfoArgs">Info to draw editor button.</param>
		protected sealed override void PrepareCustomButton(
			CustomDrawButtonEventArgs e,
			InTableButtonProperties properties,
			EditorButtonObjectInfoArgs editorButtonObjectInfoArgs)
		{
			// Without a cell value or a button there is nothing to prepare, and the default button
			// drawing goes ahead.
			if (e.CellValue == null || e.EditorButtonObjectInfoArgs.Button == null)
				return;

			// The appearance used depends on UseBackAppearance; its fore color tints the detailed
			// DOM image, and its back color is replaced for the compression mode button.
			var helperAppearanceObject = properties.UseBackAppearance ? editorButtonObjectInfoArgs.BackAppearance : editorButtonObjectInfoArgs.Appearance;
			if (GridControl.IsDetailedDomButton(e.EditorButtonObjectInfoArgs.Button))
			{
				// The detailed DOM image is fetched or created for the current fore color, and the
				// pressed state comes from the grid control, so the button is drawn here and the
				// default drawing is turned off.
				var detailedDomButtonImage = GridControl.GetOrCreateDetailedDomButtonImage(helperAppearanceObject.GetForeColor());
				var isButtonPressed = GridControl.IsDetailedDomButtonPressed(e.EditorButtonObjectInfoArgs.Button, e.CellValue);
				DrawButtonImage(editorButtonObjectInfoArgs, helperAppearanceObject, properties, isButtonPressed, detailedDomButtonImage, true);
				e.ToDrawButton = false;
			}
			else if (GridControl.IsDomCompressionModeButton(e.EditorButtonObjectInfoArgs.Button))
			{
				// The compression mode button gets a back color chosen by the grid control for
				// this cell value, and then draws its own image unpressed.
				helperAppearanceObject.BackColor = GridControl.GetDomCompressionModeButtonBackColor(e.CellValue);
				DrawButtonImage(editorButtonObjectInfoArgs, helperAppearanceObject, properties, false, e.EditorButtonObjectInfoArgs.Button.Image, false);
				e.ToDrawButton = false;
			}
			else
			{
				// All other buttons are drawn here only for working-order cells; for any other
				// cell value the default drawing stays on.
				var cellTag = e.CellValue as IWorkingOrderTradingCell;
				if (cellTag == null)
					return;
				e.ToDrawButton = false;
				var isDragDropTargetCell = GridControl.IsDropTargetCell(cellTag);
				// The background is filled by default except on a drop target or a cell with a
				// running notification, because those backgrounds were already painted while the
				// cell was drawn.
				e.ToFillBackground = !isDragDropTargetCell && !cellTag.HasRunningNotification;

				// During a change-order drag the target cell borrows the source cell for its
				// icons, so it shows the dragged orders; if the source is not a working-order
				// cell, the target keeps its own.
				if (isDragDropTargetCell &&
					GridControl.ActiveTradingDragDropInfo == GridControl.ModifyOrderDragDropInfo)
				{
					var workingOrderTradingCell = GridControl.ModifyOrderDragDropInfo.SourceCell as IWorkingOrderTradingCell;
					cellTag = workingOrderTradingCell ?? cellTag;
				}
				else if (cellTag.IsOutOfViewOrdersDisplayMode)
				{
					// Out-of-view cells get no icons; the default button drawing has already been
					// turned off.
					return;
				}
				// With orders present, button 0 shows the order type icon sized to the button
				// bounds and button 1 shows the order info icon.
				if (cellTag.OrdersCount > 0)
				{
					if (e.EditorButtonObjectInfoArgs.Button.Index == 0)
					{
						e.Icon = cellTag.GetOrdersTypeIcon(e.EditorButtonObjectInfoArgs.Bounds.Size);
					}

					if (e.EditorButtonObjectInfoArgs.Button.Index == 1)
					{
						e.Icon = cellTag.OrderInfoIcon;
					}
				}
				else
				{
					// With no orders, a checkmark icon is shown on button 0 only when the image
					// exists and the cell has a checkmark notification.
					var checkmarkNotificationImage = cellTag.CheckmarkIcon;
					if (checkmarkNotificationImage != null
						&& cellTag.HasCheckmarkNotification
						&& e.EditorButtonObjectInfoArgs.Button.Index == 0)
					{
						e.Icon = checkmarkNotificationImage;
					}
				}

				// Button 2 shows the inside-market icon on a white background whenever
				// inside-market orders exist, whether or not the cell has other orders.
				if (cellTag.IsInsideMarketOrdersExist && e.EditorButtonObjectInfoArgs.Button.Index == 2)
				{
					e.FillBackgroundColor = Color.White;
					e.Icon = cellTag.InsideMarketIcon;
				}
			}
		}

		/// <summary>
		/// Finishes row preparing. Draws separator.
		/// </summary>
		protected sealed override void EndDrawCustomRow(DrawCustomRowArgs e)
		{
			// The symbol separator is drawn after the base row drawing so that it lies over the
			// row's cells.
			base.EndDrawCustomRow(e);
			drawSymbolsSeparator(e);
		}

		/// <summary>
		/// Draw lines and suppression ranges marks.
		/// </summary>
		protected override void DrawCustomLineUnderCells(DrawRowCellArgs cellArgs, Rectangle lineRectangle)
		{
			// The line needs both the data-source row and column; without either, nothing is drawn
			// and the default line stays.
			IPortfolioMonitorRow portfolioMonitorRow = getRow(cellArgs.RowHandle);
			IPortfolioMonitorColumn portfolioMonitorColumn = GridControl.GetDataSourceColumn(cellArgs.Column);
			if (portfolioMonitorRow == null || portfolioMonitorColumn == null)
				return;

			// A sell-side suppression range marks sell button and above-market working columns,
			// and a buy-side range marks buy button and below-market working columns.
			bool isOrderTypeSuppressionSellSideLineRequired = portfolioMonitorRow.IsOrderTypeSuppressionRangeOnSellSide
				&& (portfolioMonitorColumn.Match(ColumnTypeFilter.SellButtonColumnFilter)
				|| portfolioMonitorColumn.Match(ColumnTypeFilter.WorkingAboveMarketOrdersColumnFilter));
			bool isOrderTypeSuppressionBuySideLineRequired = portfolioMonitorRow.IsOrderTypeSuppressionRangeOnBuySide
				&& (portfolioMonitorColumn.Match(ColumnTypeFilter.BuyButtonColumnFilter)
				|| portfolioMonitorColumn.Match(ColumnTypeFilter.WorkingBelowMarketOrdersColumnFilter));
			if (isOrderTypeSuppressionBuySideLineRequired || isOrderTypeSuppressionSellSideLineRequired)
			{
				// The suppression line takes precedence over the formatting line below and ends
				// the method.
				FillRectangle(GridStyle.StpLmtSeparatorColor, lineRectangle);
				return;
			}

			// Otherwise the line is colored only when the row and column groups are both applied
			// with active back colors that differ. For example, a light row group and a dark
			// column group give a line in the row's light color.
			var groupFromRow = GetRowBasicFormattingGroup(portfolioMonitorRow);
			var groupFromConditionColumn = portfolioMonitorColumn.Context != null ? portfolioMonitorColumn.Context.Parameters.BasicFormatting : null;
			if (!VisualParameters.IsGroupApplied(groupFromRow) || !VisualParameters.IsGroupApplied(groupFromConditionColumn))
				return;

			if (groupFromRow.IsBackColorActive && groupFromConditionColumn.IsBackColorActive && groupFromRow.BackColor != groupFromConditionColumn.BackColor)
			{
				FillRectangle(groupFromRow.BackColor, lineRectangle);
			}
		}

		/// <summary>
		/// Overrides method for drawing bottom lines of the band header.
		/// </summary>
		protected override void DrawBandPanelBottomLines()
		{
			// The bottom line rectangle is computed from the band panel bounds and drawn only when
			// it needs drawing.
			var bottomLineRect = ViewInfo.ViewRects.BandPanel;
			bottomLineRect = ViewInfo.CalcCellHorizontalLine(bottomLineRect);
			if (!IsNeedDrawRect(bottomLineRect))
				return;
			// If the top visible row is an expanded top-level row, the line takes the contrast
			// color of the divider color, the same color drawSymbolsSeparator uses above a group,
			// and the default line is skipped.
			var rowHandle = View.GetVisibleRowHandle(View.TopRowIndex);
			var row = getRow(rowHandle);
			if (row != null && row.ParentRow == null && !row.IsCollapsed)
			{
				var color = ColorUtilities.GetBlackWhiteActiveTextColor(GridStyle.RowColumnDividerColor);
				FillBandPanelBackground(color, bottomLineRect);
				return;
			}
			// Otherwise the default lines are drawn, plus a header bottom line for the symbol
			// column, which is painted as a row header.
			base.DrawBandPanelBottomLines();
			var symbolColumn = GridControl.GetSymbolColumn();
			DrawBandPanelHeaderBottomLine(bottomLineRect, ViewInfo.ColumnsInfo[symbolColumn]);
		}

		/// <summary>
		/// Overrides method for drawing focus cell highlighting.
		/// </summary>
		/// <param name="borderColor">fucused ccell border color</param>
		protected override void DrawFocusedCellSelection(Color borderColor)
		{
			// The frame rectangle is adjusted by the focused cell border width and clipped against
			// the focused column's info before drawing.
			if (View.DrawFocusedCellSelection)
			{
				var ci = ViewInfo.ColumnsInfo[View.FocusedColumn];
				var rect = ViewInfo.AdjustRectangleByBorderWidth(
					ViewInfo.FocusedCellRect, ViewInfo.FocusedCellBorderWidth, true);
				DrawClippedSelectionFrame(rect, ci, ViewInfo.FocusedCellBorderWidth, borderColor);
			}
		}

		/// <summary>
		/// Shortcuts to state held by the grid control; each access reads the control's current
		/// value.
		/// </summary>
		protected MonitorGridStyle GridStyle { [DebuggerStepThrough] get { return GridControl.GridStyle; } }
		protected IPortfolioMonitorDataSource DataSource
		{ get { return GridControl.MonitorDataSource; } }
		protected IVisualTradingNotificationsManager VisualTradingNotificationsManager
		{ get { return GridControl.VisualTradingNotificationsManager; } }
		protected IVisualColumnNotificationsManager VisualColumnNotificationsManager
		{ get { return GridControl.VisualColumnNotificationsManager; } }
		/// <summary>
		/// The view info has to be a GridViewInfoMonitor; the cast throws for any other type.
		/// </summary>
		protected GridViewInfoMonitor GridViewInfoMonitor
		{ get { return (GridViewInfoMonitor)ViewInfo; } }

		/// <summary>
		/// Set once in the constructor and used by every drawing method.
		/// </summary>
		protected readonly GridControl GridControl;

		/// <summary>
		/// Implemented by subclasses to draw a cell's shape; drawDataCell passes a shape color
		/// already corrected for high contrast against the cell background.
		/// </summary>
		protected abstract void DrawShape(IPortfolioMonitorCell cell, Rectangle cellBounds, System.Windows.Forms.HorizontalAlignment alignment, Color shapeColor);

		/// <summary>
		/// Implemented by subclasses; drawPriceCellText uses the width to decide whether the
		/// price-type symbol fits.
		/// </summary>
		protected abstract Size MeasureString(string text, AppearanceObject appearance);

		protected virtual Font GetFont(AppearanceObject appearance, FontStyle fontStyle)
		{
			// The font is only exchanged when its style differs; the variant comes from the
			// library's shared resource cache, and the same font is returned when the style
			// already matches.
			var fontBeforeStyleChange = appearance.GetFont();
			if (fontBeforeStyleChange.Style != fontStyle)
				return DevExpress.Utils.Drawing.ResourceCache.DefaultCache.GetFont(fontBeforeStyleChange, fontStyle);
			return fontBeforeStyleChange;
		}

		protected virtual void DrawSymbolsSeparatorLine(
			DrawCustomRowArgs e, Color lineColor, Rectangle lineRectangle)
		{
			// The default separator is a plain filled rectangle; subclasses may override it to
			// draw the line another way.
			FillRectangle(lineColor, lineRectangle);
		}

		/// <summary>
		/// Draws drop target border if currently drawing cell is a drop target cell.
		/// </summary>
		protected virtual void DrawDropTargetBorder(Rectangle borderRect)
		{
			// Drawn only while the current cell is a drop target, in the border color of the drag
			// window style.
			if (IsDropTargetCellDrawing == false)
				return;
			var dragWindowStyle = GridControl.GridStyle.TradingDragDropStyle.DragWindowStyle;
			DrawBorder(borderRect, dragWindowStyle.BorderColor);
		}

		#region Private methods

		private static Color correctTextColor(Color textColor, Color backColor, MonitorGridStyle style)
		{
			// With no style there is no high contrast option to apply, so the color is returned
			// unchanged.
			if (style == null)
				return textColor;
			return style.CorrectTextColorToHighContrastOption(textColor, backColor);
		}

		private IPortfolioMonitorRow getRow(int rowHandle)
		{
			// A row cached by DrawRows is preferred; outside a pass, or for handles not in the
			// map, the grid control is asked, which may return null.
			IPortfolioMonitorRow row;
			if (!_dataSourceRowsMap.TryGetValue(rowHandle, out row))
				row = GridControl.GetDataSourceRow(rowHandle);
			return row;
		}

		/// <summary>
		/// Drawing of splitter between symbols after row of children bands.
		/// </summary>
		private void drawSymbolsSeparator(DrawCustomRowArgs e)
		{
			// Rows that cannot be found get no separator.
			var row = getRow(e.RowHandle);
			if (row == null)
			{
				return;
			}
			bool haveChildren = false;
			IPortfolioMonitorRow parentRow = row.ParentRow;
			// For a child row the line is drawn only under the last child of an expanded parent,
			// closing the group.
			if (parentRow != null)
			{
				ReadOnlyCollection<IPortfolioMonitorRow> rows = parentRow.ChildRows;
				haveChildren = !parentRow.IsCollapsed && rows.IndexOf(row) == rows.Count - 1;
			}
			else
			{
				// For a top-level row the line is drawn when the next visible row is an expanded
				// top-level row, so it sits just above a group. For example, with collapsed B
				// followed by expanded A, the line goes under B.
				int nextRowHandle = GridControl.MainView.GetNextVisibleRow(e.RowHandle);
				IPortfolioMonitorRow nextRow = getRow(nextRowHandle);
				haveChildren = nextRow != null
					&& nextRow.ParentRow == null
					&& !nextRow.IsCollapsed;

			}
			if (!haveChildren)
				return;
			// The line color is the contrast color of the divider color, the same color
			// DrawBandPanelBottomLines uses above a first expanded group.
			var splitterColor = ColorUtilities.GetBlackWhiteActiveTextColor(GridStyle.RowColumnDividerColor);
			var splitterRect = ViewInfo.CalcCellHorizontalLine(e.TotalBounds);
			DrawSymbolsSeparatorLine(e, splitterColor, splitterRect);
		}

		/// <summary>
		/// Draws text for <see cref="IPriceCell" />.
		/// </summary>
		private void drawPriceCellText(
			IPriceCell cell, IPortfolioMonitorRow row, DrawCustomRowCellArgs cellArgs)
		{
			var appearance = cellArgs.Appearance;
			var cellBounds = cellArgs.CellValueRect;

			var originalFont = appearance.GetFont();
			var priceTypeSymbol = string.Empty;
			// A price-type symbol is looked up only for top-level rows whose cell has a custom
			// price type.
			if (row.ParentRow == null && cell.CustomPriceType != PriceType.None)
			{
				priceTypeSymbol = GridViewInfoMonitor.GetPriceTypeSymbol(cell.PriceTypeInfo);
				// With a non-empty symbol and one particular font family, the symbol is joined to
				// the text and drawn in a single call with the same appearance, skipping the
				// separate secondary drawing below.
				if (string.IsNullOrEmpty(priceTypeSymbol) == false && originalFont.FontFamily.Name == "QUAREVIA Swiss")
				{
					// circle with center symbols has difference between bold and regular styles, and has high opacity level
					// layout them on each other will darking symbol and make it ugly
					var displayedText = cellArgs.CustomDisplayText + priceTypeSymbol;
					DrawText(displayedText, appearance, cellBounds);
					return;
				}
			}

			// The space check always adds the special symbol width and overhang, even when there
			// is no symbol, so a narrow cell shows an ellipsis in either case.
			var textSize = MeasureString(cellArgs.CustomDisplayText, appearance);
			var primaryTextWidth = textSize.Width;
			var specialSymbolWidth = GridViewInfoMonitor.GetSpecialSymbolWidth(originalFont);
			var rightOverhang = GridViewInfoMonitor.GetRightOverhang(appearance.Font);

			if (cellBounds.Width
				< GridViewInfoMonitor.GetTotalWidthWithOverhang(primaryTextWidth, specialSymbolWidth, rightOverhang))
			{
				// no free space for special symbol
				// shows ellipsis symbol
				var displayedText = cellArgs.CustomDisplayText + GridViewInfoMonitor.ELLIPSIS_SYMBOL;
				DrawText(displayedText, appearance, cellBounds);
				return;
			}

			// The primary text rectangle leaves room for the symbol on the side given by the
			// appearance alignment, and the text is drawn into it.
			var primaryTextRectangle = GridViewInfoMonitor.CalculateRectangleForPrimaryText(
				cellBounds, primaryTextWidth, specialSymbolWidth, rightOverhang, appearance.GetStringFormat().Alignment);
			DrawText(cellArgs.CustomDisplayText, appearance, primaryTextRectangle);

			if (!string.IsNullOrEmpty(priceTypeSymbol))
			{

				// The symbol gets its own rectangle next to the primary text and its own
				// appearance.
				var special = GridViewInfoMonitor.CalculateRectangleForSecondaryText(primaryTextRectangle, specialSymbolWidth, rightOverhang);

				var specialTextAppearance = GridViewInfoMonitor.GetAppearanceForSecondaryText(appearance);

				DrawText(priceTypeSymbol, specialTextAppearance, special);
			}
		}

		/// <summary>
		/// Applies targeted font color for currently drawing cell if it is a drop target.
		/// </summary>
		private void applyDropTargetTextColor(DrawCustomRowCellArgs e)
		{
			if (IsDropTargetCellDrawing == false)
				return;
			// Used after the cell path has set its colors, so the drop target text color always
			// wins.
			e.Appearance.ForeColor = GridControl.GridStyle.TradingDragDropStyle.DragWindowStyle.TextColor;
		}

		/// <summary>
		/// Draws area background for drag and drop.
		/// </summary>
		private void drawDropTargetBackground(DrawCustomRowCellArgs e)
		{
			if (IsDropTargetCellDrawing == false)
				return;
			// For a button cell it is enough to set the back color, since the button is drawn with
			// that appearance later.
			if (e.CellValue is IButtonCell)
			{
				e.Appearance.BackColor = GridControl.GridStyle.TradingDragDropStyle.DragWindowStyle.BackColor;
				return;
			}

			// drawing background with borders because adjacent band style draws border
			Image image;
			// Other cells get a button-style image in the drag window color, drawn with a
			// temporary Graphics that is disposed before the image is placed at the cell origin;
			// the background is marked as handled so later fills keep it.
			using (var graphics = GridControl.CreateGraphics())
			{
				var borderColor = GridControl.GridStyle.TradingDragDropStyle.DragWindowStyle.BackColor;
				image = GridControl.ButtonImages.GetButtonImage(
					graphics, e.Bounds.Size, ButtonState.Mouseless, borderColor, Color.Black, false);
			}
			DrawImage(image, e.Bounds.X, e.Bounds.Y);
			e.IsBackgroundHandled = true;
		}

		private void drawSymbolCell(
			DrawCustomRowCellArgs e, IPortfolioMonitorCell cell, IPortfolioMonitorRow row)
		{
			// The color setup returns the merged formatting group, which also decides the symbol
			// font.
			var group = initializeSymbolColumnColorAppearance(e, row);
			drawSymbolCellText(e, cell, row.SymbolSpecification, group);
		}

		private void drawDomButtonCell(DrawCustomRowCellArgs e, IPortfolioMonitorRow row)
		{
			// DOM button cells get the same colors as symbol cells, but take the DOM button font
			// and set no text.
			initializeSymbolColumnColorAppearance(e, row);
			e.Appearance.Font = GridControl.DomButtonsEditorFont;
		}

		private BasicFormattingGroup initializeSymbolColumnColorAppearance(
			DrawCustomRowCellArgs e, IPortfolioMonitorRow row)
		{
			// Selection is tested per cell when the grid has a row headers column, and by row
			// header selection when it does not.
			bool isCellSelected = GridControl.ShallHaveRowHeadersColumn ?
				View.IsCellSelectedAndRowHeaderDeselected(e.RowHandle, e.Column) :
				View.IsRowHeaderSelected(e.RowHandle);

			// The row header appearance is copied first; the computed colors then replace its back
			// and fore colors.
			e.Appearance.Assign(View.GetRowHeaderAppearance(isCellSelected));

			var column = GridControl.GetDataSourceColumn(e.Column);
            var columnVisualParametersContextProvider = e.CellValue as IVisualParametersContextProvider;
		    // The cell's own group is combined with the merged column and row group, and the same
		    // result drives both colors and the font.
		    var group = GetCellBasicFormattingGroup(column, row, columnVisualParametersContextProvider);
			var colors = CalculateSymbolCellColors(
                columnVisualParametersContextProvider,
                row.SymbolSpecification, row.PriceDisplayHint, group, GridStyle, isCellSelected);
			e.Appearance.BackColor = colors.BackColor;
			e.Appearance.ForeColor = colors.ForeColor;
			return group;
		}

		private void drawDataCell(
			DrawCustomRowCellArgs e, IPortfolioMonitorCell cell, IPortfolioMonitorRow row)
		{
			var realBounds = e.Bounds;
			var column = GridControl.GetDataSourceColumn(e.Column);
			var priceDisplayHint = DataSource.GetCellPriceDisplayHint(column, row);
			var priceCell = cell as IPriceCell;
			Color colBackColor;
			Color textColor;
			var cellBackgroundColor = e.RowAppearance.GetBackColor();
			// Highlighted prices take precedence over every other color rule; both colors are
			// derived from the row background.
			if (priceCell != null && priceCell.IsPriceHighlighted)
			{
				colBackColor = MonitorGridStyle.GetPriceHighlightingBackgroundColor(cellBackgroundColor);
				textColor = MonitorGridStyle.GetPriceHighlightingTextColor(cellBackgroundColor);
			}
			else
			{
				// Otherwise the custom background chain is used, falling back to the row color,
				// and the text color is worked out against that final back color.
				colBackColor = calculateDataCellCustomBackground(
					column, cell, row, priceDisplayHint, GridStyle, false);
				colBackColor = colBackColor.IsEmpty ? cellBackgroundColor : colBackColor;
				textColor = CalculateDataCellTextColor(column, row, cell, priceDisplayHint, GridStyle, colBackColor);
			}

			// The background is filled only if nothing earlier, such as the drop target image or a
			// focused header, has painted it.
			if (e.IsBackgroundHandled == false)
			{
				FillRectangle(colBackColor, realBounds);
				e.IsBackgroundHandled = true;
			}
			// The chosen back color is stored in the appearance so that later steps, like the
			// high/low strip brightness, read it.
			e.Appearance.BackColor = colBackColor;

			if (cell.ToDrawHistogram)
			{
				// The histogram group is read from the column context and drawn over the filled
				// background, before the text.
				drawHistogram(column.Context.Parameters.Histogram, cell, realBounds);
			}

			// NewHiLo
			if (priceDisplayHint.HasValue && GridStyle.NewHiLoPercentageForDisplay != 100)
			{
				// cell arrows are calculating by new high/low percent with following showing "both"
				// highlighting is needed not to draw command shape with another color as it was set
				drawNewHighLow(priceDisplayHint.Value.TickRange, realBounds, cell.ToDrawHistogram);
			}

			// The text is set after the histogram and bar so that the default text drawing happens
			// on top of them.
			drawDataCellText(e, cell, textColor);

			if (cell.ToDrawShape)
			{
				// The shape color is the cell's text color corrected against the chosen back
				// color.
				Color shapeColor = correctTextColor(cell.TextColor, colBackColor, GridStyle);
				DrawShape(cell, realBounds, VisualParametersUtils.ConvertAlignment(e.Appearance.HAlignment), shapeColor);
			}

			if (cell.ToDrawModificationMarker)
			{
				Image modificationMarkerImage;
				// The modification marker image is taken from the style with a temporary Graphics
				// and drawn at the top-left corner of the cell.
				using (var graphics = GridControl.CreateGraphics())
				{
					modificationMarkerImage = GridStyle.GetModificationMarkerImage(graphics);
				}
				DrawImage(modificationMarkerImage, realBounds.X, realBounds.Y);
			}

			if (cell.ToDrawAsterisk)
			{
				Image asteriskImage;
				using (var graphics = GridControl.CreateGraphics())
				{
					asteriskImage = GridStyle.GetAsteriskImage(graphics);
				}
				// The asterisk is right-aligned at the top. For example, with a right edge of 200
				// and an image 8 pixels wide, it is drawn at x 192.
				var rightTopCorner = new Point(realBounds.Right, realBounds.Top);
				rightTopCorner.Offset(-asteriskImage.Width, 0);
				DrawImage(asteriskImage, rightTopCorner.X, rightTopCorner.Y);
			}
		}

		private void drawWorkingOrderTradingNotificatedCell(
			DrawCustomRowCellArgs e, IWorkingOrderTradingCell workingOrderTradingCell)
		{
			// Only cells with a running notification and a background that is still unhandled are
			// painted here.
			if (workingOrderTradingCell.HasRunningNotification == false)
				return;
			if (e.IsBackgroundHandled)
				return;
			var row = getRow(e.RowHandle);
			// For each side, the manager says which notifications should be shown at this moment;
			// only order ticket submission is used here.
			var notificationStates = VisualTradingNotificationsManager.ShallCellDrawNotificationAtCurrentMoment(
				row.SymbolSpecification.FullSymbol, workingOrderTradingCell, OrderSide.Buy);
			var notificationStatesSell = VisualTradingNotificationsManager.ShallCellDrawNotificationAtCurrentMoment(
				row.SymbolSpecification.FullSymbol, workingOrderTradingCell, OrderSide.Sell);
			var isBuyOrderNotification = notificationStates.Contains(NotificationType.OrderTicketSubmission);
			var isSellOrderNotification = notificationStatesSell.Contains(NotificationType.OrderTicketSubmission);
			// A two-state notification needs the submission state on both sides; a single side
			// that is currently shown then splits the cell, with the other half in the row color.
			var isBiStateNotification = VisualTradingNotificationsManager.GetCellNotificationState(
				row.SymbolSpecification.FullSymbol, workingOrderTradingCell, OrderSide.Buy)
				.Contains(NotificationType.OrderTicketSubmission)
				&& VisualTradingNotificationsManager.GetCellNotificationState(
				row.SymbolSpecification.FullSymbol, workingOrderTradingCell, OrderSide.Sell)
				.Contains(NotificationType.OrderTicketSubmission);
			var rect = e.Bounds;
			var rowBackColor = e.RowAppearance.GetBackColor();
			var buyCellBackColor = isBuyOrderNotification
				? MonitorGridStyle.GetFilledOrderNotificationColor(
					GridControl.GridStyle.GlobalTradingPreferencesStyle.BuyCellColor)
				: rowBackColor;
			var sellCellBackColor = isSellOrderNotification
				? MonitorGridStyle.GetFilledOrderNotificationColor(
					GridControl.GridStyle.GlobalTradingPreferencesStyle.SellCellColor)
				: rowBackColor;
			if (isBiStateNotification && (isBuyOrderNotification || isSellOrderNotification))
			{
				drawWorkingOrderTradingCellBiColoredBackground(e, buyCellBackColor, sellCellBackColor);
				return;
			}
			// When both sides are shown but the notification is not two-state, the sell color wins
			// because it is assigned last.
			if (isBuyOrderNotification)
				rowBackColor = buyCellBackColor;
			if (isSellOrderNotification)
				rowBackColor = sellCellBackColor;
			// If the result is still the row color, the background stays unhandled so the normal
			// drawing can fill it.
			if (rowBackColor.Equals(e.RowAppearance.GetBackColor()))
				return;

			e.Appearance.BackColor = rowBackColor;
			FillCellEditBackground(rowBackColor, rect);
			e.IsBackgroundHandled = true;

		}

		private bool defineIfCellHasRejectedNotification(GridCellInfo cellInfo, IPortfolioMonitorCell portfolioMonitorCell)
		{
			// Only working-order cells without orders count, and the rejection must be both in the
			// cell's state and shown at this moment; the side argument is null for both checks.
			var workingOrderTradingCell = portfolioMonitorCell as IWorkingOrderTradingCell;
			var row = getRow(cellInfo.RowHandle);
			if (workingOrderTradingCell != null &&
				workingOrderTradingCell.OrdersCount == 0 &&
				VisualTradingNotificationsManager.GetCellNotificationState(
					row.SymbolSpecification.FullSymbol, workingOrderTradingCell, null).Contains(NotificationType.OrderRejection)
				&& VisualTradingNotificationsManager.ShallCellDrawNotificationAtCurrentMoment(
					row.SymbolSpecification.FullSymbol, workingOrderTradingCell, null).Contains(NotificationType.OrderRejection))
				return true;
			return false;
		}

		private void drawRejectedNotificationIfExists(DrawCustomRowCellArgs e)
		{
			// The rejected look is a struck-out "0" in black or white, whichever contrasts with
			// the current back color; the caller decides that a rejection exists.
			e.Appearance.Font = GetFont(e.Appearance, FontStyle.Strikeout);
			e.CustomDisplayText = "0";
			e.Appearance.ForeColor = ColorUtilities.GetBlackWhiteActiveTextColor(e.Appearance.BackColor);
		}

		private void drawWorkingOrderTradingCell(
			DrawCustomRowCellArgs e, IWorkingOrderTradingCell workingOrderTradingCell)
		{
			// The transparent back color is set even when the background was already handled, so
			// the row dividers stay visible.
			e.Appearance.BackColor = Color.Transparent; // to show rows dividers correctly
			if (e.IsBackgroundHandled)
				return;
			var rect = e.Bounds;
			var isBuyOrderPresented = workingOrderTradingCell.IsBuyOrdersExists;
			var isSellOrderPresented = workingOrderTradingCell.IsSellOrdersExists;
			// With buy and sell orders both present the cell is split, buy on the left and sell on
			// the right, each side using its at-best color when an order sits at the best price.
			if (isBuyOrderPresented && isSellOrderPresented)
			{
				drawWorkingOrderTradingCellBiColoredBackground(e, getBuyOrderColor(workingOrderTradingCell.IsBuyOrderAtBestBidExists), getSellOrderColor(workingOrderTradingCell.IsSellOrderAtBestAskExists));
				return;
			}
			var rowBackColor = e.RowAppearance.GetBackColor();
			// With one side present, the whole cell takes that side's color; with neither, it is
			// filled with the row color.
			if (isBuyOrderPresented)
				rowBackColor = getBuyOrderColor(workingOrderTradingCell.IsBuyOrderAtBestBidExists);
			if (isSellOrderPresented)
				rowBackColor = getSellOrderColor(workingOrderTradingCell.IsSellOrderAtBestAskExists);

			e.Appearance.BackColor = rowBackColor;
			FillCellEditBackground(rowBackColor, rect);
			e.IsBackgroundHandled = true;
		}

		private Color getBuyOrderColor(bool isAtBestBid)
		{
			// Orders away from the best bid use the plain buy cell color; orders at the best bid
			// use the working-at-best-bid color.
			if (!isAtBestBid)
				return GridControl.GridStyle.GlobalTradingPreferencesStyle.BuyCellColor;
			return GridControl.GridStyle.GlobalTradingPreferencesStyle.WorkingBuyAtBestBidColor;
		}

		private Color getSellOrderColor(bool isAtBestAsk)
		{
			// Mirrors getBuyOrderColor for the ask side.
			if (!isAtBestAsk)
				return GridControl.GridStyle.GlobalTradingPreferencesStyle.SellCellColor;
			return GridControl.GridStyle.GlobalTradingPreferencesStyle.WorkingSellAtBestAskColor;
		}
		private void drawWorkingOrderTradingCellForOutOfViewOrders(
			DrawCustomRowCellArgs e, IWorkingOrderTradingCell workingOrderTraidingCell)
		{
			e.Appearance.BackColor = Color.Transparent; // to show rows dividers correctly
			var cellBounds = e.Bounds;
			// The out-of-view strip runs along the bottom of the cell, as tall as the icon, and is
			// intersected with the cell.
			var outOfViewOrderImage = workingOrderTraidingCell.OutOfViewIcon;
			var outOfViewAreaHeight = outOfViewOrderImage.Height;
			var outOfViewAreaRectangle = new Rectangle(cellBounds.X, cellBounds.Bottom - outOfViewAreaHeight,
				cellBounds.Width, outOfViewAreaHeight);
			outOfViewAreaRectangle.Intersect(cellBounds);
			// fill out of view region
			FillRectangle(Color.White, outOfViewAreaRectangle);

			// The icon is centered horizontally in the strip. For example, a cell from x 100 with
			// width 60 and an icon 16 wide gives x (100 + 160 − 16) / 2 = 122.
			var imageLocation = new Point((outOfViewAreaRectangle.Left + outOfViewAreaRectangle.Right - outOfViewOrderImage.Width) / 2, outOfViewAreaRectangle.Y);
			var imageRectangle = new Rectangle(imageLocation, outOfViewOrderImage.Size);
			// Clipping is set up only when the icon would reach outside the cell.
			if (cellBounds.Contains(imageRectangle))
				DrawImage(outOfViewOrderImage, imageLocation.X, imageLocation.Y);
			else
			{
				using (ClippingHelper.SetClipping(this, cellBounds))
					DrawImage(outOfViewOrderImage, imageLocation.X, imageLocation.Y);
			}

			// row column divider
			var borderRectangle = outOfViewAreaRectangle;
			// A divider one cell border high is drawn directly above the strip, clipped to the
			// cell.
			borderRectangle.Y -= ViewInfo.CellBorderWidth;
			borderRectangle.Height = ViewInfo.CellBorderWidth;
			borderRectangle.Intersect(cellBounds);

			FillRectangle(View.TableStyle.RowColumnDividerColor, borderRectangle);

			if (!e.IsBackgroundHandled)
			{
				// If the background is not handled yet, the area above the divider is filled with
				// the custom background, or with the row color when that is empty.
				var fillingArea = cellBounds;
				fillingArea.Height -= outOfViewAreaHeight + borderRectangle.Height;
				fillingArea.Intersect(cellBounds);

				var currentColumn = GridControl.GetDataSourceColumn(e.Column);
				var row = getRow(e.RowHandle);
				var backColor = calculateDataCellCustomBackground(currentColumn, workingOrderTraidingCell, row, null, GridStyle, false);
				backColor = backColor.IsEmpty ? e.RowAppearance.GetBackColor() : backColor;
				FillRectangle(backColor, fillingArea);

				e.IsBackgroundHandled = true;
			}
		}

		public static Color CalculateDataCellCustomBackground(
			IVisualParametersContextProvider column, IPortfolioMonitorCell cell, IPortfolioMonitorRow monitorRow, 
			PriceDisplayHintProvider.PriceDisplayHint? priceDisplayHint, MonitorGridStyle gridStyle, bool toForceNewHighLowAsFullBackground)
		{
			// When the chain gives nothing, the row's applied basic formatting back color is used,
			// after the column's, which is the last step inside the chain.
			var customBackground = calculateDataCellCustomBackground(column, cell, monitorRow, priceDisplayHint, gridStyle, toForceNewHighLowAsFullBackground);
			if (customBackground.IsEmpty)
			{
				var formattingGroup = GetRowBasicFormattingGroup(monitorRow);
				if (VisualParameters.IsGroupApplied(formattingGroup) && formattingGroup.IsBackColorActive)
					customBackground = formattingGroup.BackColor;
			}
			return customBackground;
		}

		private void drawPortfolioMonitorCellText(
			DrawCustomRowCellArgs e, IPortfolioMonitorCell portfolioMonitorCell)
		{
			var row = getRow(e.RowHandle);
			var column = GridControl.GetDataSourceColumn(e.Column);
			var priceDisplayHint = DataSource.GetCellPriceDisplayHint(column, row);

			Color foreColor = CalculateDataCellTextColor(GridControl.GetDataSourceColumn(e.Column),
				row, portfolioMonitorCell, priceDisplayHint, GridStyle, e.Appearance.BackColor);
			drawDataCellText(e, portfolioMonitorCell, foreColor);
		}

		/// 1. Status colors.
		/// 2. NetChangeAndPrices protocol "Fast marketes" highlighting setting.
		/// 3. "Implied Coloring Back color" monitor setting.
		/// 4. "OrderTypeSuppressionRangeInTicks".
		/// 5. Position average price indication color.
		/// 6. Net Change Highlighting fields.
		/// 7. New high/low indication.
		/// 8. Custom price type "Implied Coloring Back color" monitor setting.
		/// 9. Custom price type "CustomBidCell/CustomAskCell Back color" monitor settings.
		/// 10. ToFillBackground property of <see cref="IPriceCell" />.
		/// 11. From basic formatting group of <see cref="BasicFormattingGroup.BackColor" />.
		/// 12. From basic formatting group of <see cref="BasicFormattingGroup.BackColor" />.
		private static Color calculateDataCellCustomBackground(
			IVisualParametersContextProvider column, IPortfolioMonitorCell cell, 
			IPortfolioMonitorRow row, PriceDisplayHintProvider.PriceDisplayHint? priceDisplayHint,
			MonitorGridStyle gridStyle, bool toForceNewHighLowAsFullBackground)
		{
			// Each check returns as soon as it finds a color, so earlier rules hide later ones;
			// the status back color is checked first.
			Color color = gridStyle.GetCellStatusBackColor(cell.OriginalCellState.Status);
			if (!color.IsEmpty)
				return color;
			// Fast market and new high/low colors need a price display hint; without one these
			// steps give nothing.
			color = getFastMarketColor(gridStyle, priceDisplayHint);
			if (color != Color.Empty)
				return color;
			// The last trade highlight needs the style option, the cell flag and a non-empty
			// aggressive color together.
			if (gridStyle.HighlightLastTrade && cell.IsTradeStatusHighlighted && gridStyle.GlobalTradingPreferencesStyle.AggressiveColor != Color.Empty)
				return gridStyle.GlobalTradingPreferencesStyle.AggressiveColor;
			// New high/low fills the full background only when the display percentage is 100 or
			// the caller forces it; otherwise drawDataCell draws a partial bar instead.
			color = getNewHighLowColor(gridStyle, priceDisplayHint, toForceNewHighLowAsFullBackground);
			if (color != Color.Empty)
				return color;
			// Price cells are checked for distance, average fill and implied colors, while volume
			// cells are checked for the implied color only.
			var priceCell = cell as IPriceCell;
			if (priceCell != null)
			{
				color = getCustomPriceDistanceColor(gridStyle, priceCell, row);
				if (color != Color.Empty)
					return color;

				color = getAverageFillPriceColor(gridStyle, priceCell.PositionQuantity);
				if (color != Color.Empty)
					return color;

				color = getImpliedColoringBackColor(
					gridStyle, priceCell.IsVolumeImplied, priceCell.IsAskPrice, priceCell.IsBidPrice);
				if (color != Color.Empty)
					return color;
			}
			else
			{
				var volumeCell = cell as IVolumeCell;
				if (volumeCell != null)
				{
					color = getImpliedColoringBackColor(
						gridStyle, volumeCell.IsVolumeImplied, volumeCell.IsAskPriceVolume,
						volumeCell.IsBidPriceVolume);
					if (color != Color.Empty)
						return color;
				}
			}

			// The cell's own background is used only when the cell asks for it and the color is
			// set.
			if (cell.ToFillBackground)
			{
				if (!cell.BackgroundColor.IsEmpty)
					return cell.BackgroundColor;
			}

			// The net change back color from the hint comes before the column's basic formatting
			// color, which is the last fallback.
			color = getPriceColor(gridStyle, priceDisplayHint);
			if (color != Color.Empty)
				return color;

			return getBasicFormattingColor(column);
		}

		public static Color GetCustomPriceColorByDistance(MonitorGridStyle gridStyle, int distance, IPortfolioMonitorRow row, PriceType customPriceType, bool isAskPrice)
		{
			// A negative distance always gives the inside market color, even when the row is null.
			if (distance < 0)
				return gridStyle.GlobalTradingPreferencesStyle.CustomInsideMarketColor;
			if (row == null)
				return Color.Empty;
			// A bid-side cell with a custom ask price type is aggressive unless its distance is
			// within the buy-side suppression range. With a range of 3, distance 2 or 3 gives the
			// inside-range color, distance 5 gives the aggressive color, and a row with no range
			// always gives the aggressive color.
			if (!isAskPrice && customPriceType == PriceType.CustomAskPrice)
			{
				if (!row.OrderTypeSuppressionRangeOnBuySide.HasValue || distance > row.OrderTypeSuppressionRangeOnBuySide.Value)
					return gridStyle.GlobalTradingPreferencesStyle.AggressiveColor;

				return gridStyle.GlobalTradingPreferencesStyle.InsideSuppressionRangeAggressiveColor;
			}
			// A bid-side cell with a custom bid price type simply takes the custom bid cell color.
			if (!isAskPrice && customPriceType == PriceType.CustomBidPrice)
				return gridStyle.GlobalTradingPreferencesStyle.CustomBidCellColor;
			// Mirrors the first case for the ask side, using the sell-side suppression range.
			if (isAskPrice && customPriceType == PriceType.CustomBidPrice)
			{
				if (!row.OrderTypeSuppressionRangeOnSellSide.HasValue || distance > row.OrderTypeSuppressionRangeOnSellSide.Value)
					return gridStyle.GlobalTradingPreferencesStyle.AggressiveColor;

				return gridStyle.GlobalTradingPreferencesStyle.InsideSuppressionRangeAggressiveColor;
			}
			if (isAskPrice && customPriceType == PriceType.CustomAskPrice)
				return gridStyle.GlobalTradingPreferencesStyle.CustomAskCellColor;

			// Any other combination, including a price type of None, gives no color.
			return Color.Empty;
		}

		private static Color getBasicFormattingColor(IVisualParametersContextProvider column)
		{
			// The column itself must not be null; a missing context or an inactive back color
			// gives an empty color.
			if (column.Context == null)
				return Color.Empty;
			var group = column.Context.Parameters.BasicFormatting;
			if (!VisualParameters.IsGroupApplied(group) || !group.IsBackColorActive)
				return Color.Empty;
			return group.BackColor;
		}

		private static Color getPriceColor(MonitorGridStyle gridStyle, PriceDisplayHintProvider.PriceDisplayHint? priceDisplayHint)
		{
			// The back color follows the net change type in the hint; with no hint there is no
			// color.
			if (priceDisplayHint.HasValue)
				return gridStyle.GetNetChangeColors(priceDisplayHint.Value.NetChangeType).BackColor;
			return Color.Empty;
		}

		private static Color getAverageFillPriceColor(MonitorGridStyle gridStyle, decimal positionQuantity)
		{
			// Average fill indication needs an open position and the style option: a long position
			// gives the buy cell color and a short one gives the sell cell color.
			if (positionQuantity == Decimal.Zero || !gridStyle.ToShowAverageFillPriceIndication)
				return Color.Empty;
			if (positionQuantity > Decimal.Zero)
				return gridStyle.GlobalTradingPreferencesStyle.BuyCellColor;
			if (positionQuantity < Decimal.Zero)
				return gridStyle.GlobalTradingPreferencesStyle.SellCellColor;
			return Color.Empty;
		}

		private static Color getCustomPriceDistanceColor(MonitorGridStyle gridStyle, IPriceCell priceCell, IPortfolioMonitorRow row)
		{
			// Cells that are not price cells, or that have no distance, give an empty color.
			if (priceCell == null || priceCell.CustomPriceDistance.HasValue == false)
				return Color.Empty;
			return GetCustomPriceColorByDistance(gridStyle, priceCell.CustomPriceDistance.Value, row, priceCell.CustomPriceType, priceCell.IsAskPrice);
		}

		private static Color getImpliedColoringBackColor(
			MonitorGridStyle gridStyle, bool isVolumeImplied, bool isAskPrice, bool isBidPrice)
		{
			// Only implied volume is colored; when both flags are set, the ask check comes first.
			if (!isVolumeImplied)
				return Color.Empty;
			if (isAskPrice)
				return gridStyle.GlobalTradingPreferencesStyle.ImpliedAskColor;
			if (isBidPrice)
				return gridStyle.GlobalTradingPreferencesStyle.ImpliedBidColor;
			return Color.Empty;
		}

		private static Color getNewHighLowColor(
			MonitorGridStyle gridStyle,
			PriceDisplayHintProvider.PriceDisplayHint? priceDisplayHint, bool toForceNewHighLowAsFullBackground)
		{
			// The hint must carry a tick range for any new high/low color.
			if (!priceDisplayHint.HasValue || !priceDisplayHint.Value.TickRange.HasValue)
				return Color.Empty;
			if (!toForceNewHighLowAsFullBackground && gridStyle.NewHiLoPercentageForDisplay != 100)
				return Color.Empty;
			return gridStyle.GetNewHighLowColor(priceDisplayHint.Value.TickRange);
		}

		private static Color getFastMarketColor(
			MonitorGridStyle gridStyle, PriceDisplayHintProvider.PriceDisplayHint? priceDisplayHint)
		{
			// Empty unless the hint marks a fast market.
			if (!priceDisplayHint.HasValue || !priceDisplayHint.Value.IsFastMarket)
				return Color.Empty;
			return gridStyle.GetFastMarketColors().BackColor;
		}

		/// <summary>
		/// Merge group from <see cref="IPortfolioMonitorColumn"/> and from <see cref="IPortfolioMonitorRow"/>.
		/// </summary>
		/// <param name="columnProvider">Monitor column</param>
		/// <param name="rowProvider">Monitor row</param>
		/// <returns>Merged <b>BasicFormatting</b> group. Can be null</returns>
		public static BasicFormattingGroup MergeAndGetActiveGroup(IPortfolioMonitorColumn columnProvider, IPortfolioMonitorRow rowProvider)
		{
			// The column's applied group is passed first and the row's effective group (which may
			// come from its parent) second; either may be null.
			var groupFromConditionColumn = GetBasicFormattingGroup(columnProvider);
			var groupFromRow = GetRowBasicFormattingGroup(rowProvider);
			return BasicFormattingGroup.GetCombinedAppliedFormatting(groupFromConditionColumn, groupFromRow);
		}

        /// <summary>
        /// Calculates symbol cell colors
        /// </summary>
	    public static BasicColors CalculateSymbolCellColors(IVisualParametersContextProvider cell, SymbolSpecification symbolSpecification,
                PriceDisplayHintProvider.PriceDisplayHint priceDisplayHint, BasicFormattingGroup group, MonitorGridStyle gridStyle, bool isCellSelected)
        {
            // Defaults depend on selection: selection colors when selected, header colors
            // otherwise.
            Color originalColor = isCellSelected ? gridStyle.SelectionForeColor : gridStyle.HeaderTextColor;
            Color backColor = isCellSelected ? gridStyle.SelectionBackColor : gridStyle.HeaderBackColor;
            var symbolStatusColors = gridStyle.GetSymbolStatusColors(symbolSpecification);
            var portfolioMonitorCell = cell as IPortfolioMonitorCell;
            // A non-empty cell background replaces the status back color.
            if (portfolioMonitorCell != null && portfolioMonitorCell.BackgroundColor != Color.Empty)
                symbolStatusColors.BackColor = portfolioMonitorCell.BackgroundColor;
            // Status colors that are still empty are filled from the applied formatting group, and
            // then from the trade change colors.
            if (VisualParameters.IsGroupApplied(group))
            {
                if (symbolStatusColors.BackColor.IsEmpty && group.IsBackColorActive)
                    symbolStatusColors.BackColor = group.BackColor;
                if (symbolStatusColors.ForeColor.IsEmpty && group.IsForeColorActive)
                    symbolStatusColors.ForeColor = group.ForeColor;
            }
            var netChangeColors = gridStyle.GetTradeChangeColors(priceDisplayHint);
            if (symbolStatusColors.BackColor.IsEmpty)
                symbolStatusColors.BackColor = netChangeColors.BackColor;
            if (symbolStatusColors.ForeColor.IsEmpty)
                symbolStatusColors.ForeColor = netChangeColors.ForeColor;
            if (!symbolStatusColors.IsEmpty)
            {
                // A selected cell with a status back color blends that color into the selection
                // back color using the overlay factor, and takes the status fore color or, if that
                // is empty, the header text color.
                if (isCellSelected)
                {
                    if (!symbolStatusColors.BackColor.IsEmpty)
                    {
                        backColor = ColorUtilities.MixColors(symbolStatusColors.BackColor, gridStyle.SelectionBackColor,
                                                             HIGHLIGHTED_HEADER_SELECTION_OVERLAY_OPACITY);
                        originalColor = symbolStatusColors.ForeColor.IsEmpty
                                        ? gridStyle.HeaderTextColor
                                        : symbolStatusColors.ForeColor;
                    }
                }
                else
                {
                    // An unselected cell takes each non-empty status color directly.
                    if (!symbolStatusColors.BackColor.IsEmpty)
                        backColor = symbolStatusColors.BackColor;
                    if (!symbolStatusColors.ForeColor.IsEmpty)
                        originalColor = symbolStatusColors.ForeColor;
                }
            }
            // The text color is always corrected for high contrast against the final back color.
            originalColor = gridStyle.CorrectTextColorToHighContrastOption(originalColor, backColor);
            return new BasicColors(backColor, originalColor);
        }


		private void drawSymbolCellText(DrawCustomRowCellArgs e,
			IPortfolioMonitorCell cell, SymbolSpecification symbolSpecification,
			BasicFormattingGroup group)
		{
			// Symbol cells always show their text; ToDrawText is not consulted here.
			e.CustomDisplayText = cell.Text;
			// Symbols with no security definition are shown in italics, and the formatting group
			// font is not applied to them.
			if (symbolSpecification.ResolveState == ResolveState.NoSecDef)
			{
				e.Appearance.Font = GetFont(e.Appearance, FontStyle.Italic);
			}
			else
			{
				if (group != null)
					e.Appearance.Font = GridControl.GridFontSizingStyle.CreateFont(group);
			}
		}

		private static void drawDataCellText(DrawCustomRowCellArgs e, IPortfolioMonitorCell cell)
		{
			// Cells that say not to draw text leave the display text empty, which
			// DrawCustomRowCell clears earlier.
			if (!cell.ToDrawText)
				return;
			e.CustomDisplayText = cell.Text;
		}

		private static void drawDataCellText(
			DrawCustomRowCellArgs e, IPortfolioMonitorCell cell, Color customTextColor)
		{
			// The color is set only when the text is drawn, so a cell without text keeps its
			// current fore color.
			if (!cell.ToDrawText)
				return;
			drawDataCellText(e, cell);
			e.Appearance.ForeColor = customTextColor;
		}

		/// <summary>
		/// Define how to draw text color of cell.
		/// Attempts to set color if it shall be set via sequence of checks.
		/// </summary>
		/// <param name="column"></param>
		/// <param name="cell">Text color candidate accessor</param>
		/// <param name="priceDisplayHint">Value of column/row prices changes</param>
		/// <param name="gridStyle"></param>
		/// <param name="cellBackColor"> Shall be color that was set previously for cell background. </param>
		/// <returns>Color that need to be set for cell</returns>
		public static Color CalculateDataCellTextColor(
			IVisualParametersContextProvider column, IPortfolioMonitorRow row, IPortfolioMonitorCell cell, 
			PriceDisplayHintProvider.PriceDisplayHint? priceDisplayHint, MonitorGridStyle gridStyle, Color cellBackColor)
		{
			// Cells without text get an empty color.
			if (!cell.ToDrawText)
				return Color.Empty;

			// Like the background chain, the first non-empty color wins: status, fast market,
			// custom price distance, the cell's own text color, net change, and then basic
			// formatting.
			var statusColor = gridStyle.GetCellStatusForeColor(cell.OriginalCellState.Status);
			if (!statusColor.IsEmpty)
				return correctTextColor(statusColor, cellBackColor, gridStyle);

			if (priceDisplayHint.HasValue)
			{
				var fastMarketForeColor = priceDisplayHint.Value.IsFastMarket;
				if (fastMarketForeColor)
				{
					var color = gridStyle.GetFastMarketColors().ForeColor;
					if (!color.IsEmpty)
						return correctTextColor(color, cellBackColor, gridStyle);
				}
			}

			// The distance color gives black or white text for contrast against that color itself,
			// and is not passed through the high contrast correction.
			Color colCustomPriceDistColor = getCustomPriceDistanceColor(gridStyle, cell as IPriceCell, row);
			if (colCustomPriceDistColor != Color.Empty)
				return ColorUtilities.GetBlackWhiteActiveTextColor(colCustomPriceDistColor);

			if (!cell.TextColor.IsEmpty)
				return correctTextColor(cell.TextColor, cellBackColor, gridStyle);

			if (priceDisplayHint.HasValue)
			{
				var netChangeForeColor = gridStyle.GetNetChangeColors(priceDisplayHint.Value.NetChangeType).ForeColor;
				if (!netChangeForeColor.IsEmpty)
					return correctTextColor(netChangeForeColor, cellBackColor, gridStyle);
			}

			// The last step falls back to the column's, then the row's, then the style's text
			// color.
			return calculateBasicFormattingCellTextColor(column, row, gridStyle, cellBackColor);
		}

		private static Color calculateBasicFormattingCellTextColor(IVisualParametersContextProvider column, IPortfolioMonitorRow row, MonitorGridStyle gridStyle, Color cellBackColor)
		{
			// The column's applied fore color comes first and is skipped when the column or its
			// context is null.
			if (column != null && column.Context != null)
			{
				var columnFormattingGroup = column.Context.Parameters.BasicFormatting;
				if (VisualParameters.IsGroupApplied(columnFormattingGroup) && columnFormattingGroup.IsForeColorActive)
					return correctTextColor(columnFormattingGroup.ForeColor, cellBackColor, gridStyle);
			}

			// The row's effective group is next, then the style's text color; each is corrected
			// against the given back color.
			var groupFromRow = GetRowBasicFormattingGroup(row);
			if (VisualParameters.IsGroupApplied(groupFromRow) && groupFromRow.IsForeColorActive)
				return correctTextColor(groupFromRow.ForeColor, cellBackColor, gridStyle);

			return correctTextColor(gridStyle.TextColor, cellBackColor, gridStyle);
		}

		private void drawHighLowPriceIndicator(DrawCustomRowCellArgs e,
			IPortfolioMonitorCell cell)
		{
			// High/low strips need the style option and a price cell.
			if (!GridStyle.ToShowHighLowIndication)
				return;
			var priceCell = cell as IPriceCell;
			if (priceCell == null)
				return;
			// The strip shade depends on the brightness of the back color already stored by
			// drawDataCell.
			var brightness = ColorUtilities.GetBrightness(e.Appearance.BackColor);
			// A high price is marked at the top and a low price at the bottom, and the two swap
			// when the price rises with distance; a cell that is both high and low gets both
			// strips.
			if (priceCell.IsHighPrice)
			{
				var color = MonitorGridStyle.GetHighColorForPriceCell(brightness);
				if (!priceCell.IsPriceIncreasedWithDistance)
					drawHighLowPriceIndicatorAbove(e, color);
				else
					drawHighLowPriceIndicatorBelow(e, color);
			}
			if (priceCell.IsLowPrice)
			{
				var color = MonitorGridStyle.GetLowColorForPriceCell(brightness);
				if (!priceCell.IsPriceIncreasedWithDistance)
					drawHighLowPriceIndicatorBelow(e, color);
				else
					drawHighLowPriceIndicatorAbove(e, color);
			}
		}

		private void drawHighLowPriceIndicatorAbove(DrawCustomRowCellArgs e,
			Color color)
		{
			var rectangle = e.Bounds;
			// A strip as high as the indicator constant, along the top edge of the cell.
			rectangle.Height = HIGH_LOW_PRICES_INDICATOR_HEIGHT;
			FillRectangle(color, rectangle);
		}

		private void drawHighLowPriceIndicatorBelow(DrawCustomRowCellArgs e,
			Color color)
		{
			var rectangle = e.Bounds;
			// The strip starts 2 pixels above the bottom edge of the cell.
			rectangle.Y = rectangle.Bottom - 2;
			rectangle.Height = HIGH_LOW_PRICES_INDICATOR_HEIGHT;
			FillRectangle(color, rectangle);
		}
		private void drawNewHighLow(
			TickRange? tickRange, Rectangle realBounds, bool toDrawBorder)
		{
			// Nothing is drawn when the style gives no color for the tick range.
			var newHighLowColor = GridStyle.GetNewHighLowColor(tickRange);
			if (newHighLowColor.IsEmpty)
				return;

			// At 100 percent the fill comes from the background chain, so only the border is drawn
			// here, and only when toDrawBorder is set.
			bool toDrawBackColorOnly = GridStyle.NewHiLoPercentageForDisplay == 100;

			var newHighLowRectangle = realBounds;
			// The bar height is the percentage of the cell height, rounded, and the bar sits at
			// the bottom. For example, height 20 at 25 percent gives 5, with Y moved down by 15.
			newHighLowRectangle.Height = (int)(newHighLowRectangle.Height * GridStyle.NewHiLoPercentageForDisplay / 100 + 0.5);
			newHighLowRectangle.Y += realBounds.Height - newHighLowRectangle.Height;

			if (toDrawBorder)
			{
				// PLEASE DO NOT CHANGE THIS CODE!!!
				//
				// We need to keep rectangle completely visible.
				// The real width and height of the rectangle are 
				// one decremental by width and height respectively.
				// For verifying which rectangle we are really showing
				// criteria for making decision is - "A frame that differs 
				// the Height of the rectangle by 1(clipped by others...)" from [FS.Monitor].

				// For example, we want to see a rectangle [0, 0, 4, 4]. 
				// If we don't alter the X,Y and real drawing size dimensions.
				// The result will be (except frame drawing)
				// we will see only a dots instead of the rectangle. 
				// What we get - X-0, Y-0. 

				// If only the drawing size is fixed
				// and the X and Y are untouched, 
				// the 'dot mangling' problem is solved 
				// but the original X is out of visible area,
				// the red testcase [FS.Monitor] is obtained again.
				// What we get - X-0 -> 1, Y-0.
				//
				// Solution for showing the rectangle properly in all possible cirmustances,
				// is to alter real drawing size dimenstions (for a better user experience?)

				if (newHighLowRectangle.Height < MIN_NEW_HIGH_LOW_RECTANGLE_HEIGHT)
				{
					// With height 20 at 10 percent the bar would be 2 pixels, so it becomes 4
					// pixels and starts 2 pixels higher.
					newHighLowRectangle.Y -= 2;
					newHighLowRectangle.Height += 2;
				}

				// Width and height shrink by one so that the one-pixel black outline fits inside
				// the bar.
				--newHighLowRectangle.Width;
				--newHighLowRectangle.Height;

				if (!toDrawBackColorOnly)
					FillRectangle(newHighLowColor, newHighLowRectangle);
				DrawRectangle(Color.Black, newHighLowRectangle, 1);
			}
			else
			{
				// Without a border, only the partial fill is drawn, and nothing at 100 percent.
				if (!toDrawBackColorOnly)
					FillRectangle(newHighLowColor, newHighLowRectangle);
			}
		}

		/// <summary>
		/// NOTE 20.3 | Performance: MSLK-00631 Using dynamic clipping.
		///		Clipping during rendering was removed. 
		///		All drawing must be optimized using correct calculation of outside values.
		/// </summary>
		private void drawHistogram(HistogramGroup histogramGroup, IMonitorCell cell, Rectangle bounds)
		{
			// Without a histogram group or a value there is no bar.
			if (histogramGroup == null || cell.HistogramValue == null)
				return;
			var histogramValue = cell.HistogramValue.Value;

			// The bar area is inset by one pixel at the top and bottom.
			bounds.Y++;
			bounds.Height -= 2;
			var histogramRectangle = calculateHistogramRectangle(histogramGroup, histogramValue, bounds);
			// The fill color is worked out from the value and the group.
			var histogramColor = HistogramGroup.CalculateHistogramColor(histogramValue, histogramGroup);

			FillRectangle(histogramColor, histogramRectangle);
		}

		/// <summary>
		/// Fills cell bi-colored background based on rectangle which first half
		/// is filled with buyCellBackColor and second half with sellCellBackColor.
		/// </summary>
		/// <param name="e">DrawCustomRowCellArgs</param>
		private void drawWorkingOrderTradingCellBiColoredBackground(DrawCustomRowCellArgs e, Color buyCellBackColor, Color sellCellBackColor)
		{
			var rect = e.Bounds;
			var rectLeftHalf = rect;
			// The left half takes the floor of half the width and the right half takes the rest.
			// For example, width 41 gives 20 buy pixels and 21 sell pixels.
			rectLeftHalf.Width /= 2;
			FillCellEditBackground(buyCellBackColor, rectLeftHalf);
			var rectRightHalf = rect;
			rectRightHalf.Width = rect.Width - rectLeftHalf.Width;
			rectRightHalf.X = rectLeftHalf.X + rectLeftHalf.Width;
			FillCellEditBackground(sellCellBackColor, rectRightHalf);
			// Marking the background as handled stops the single-color fills in the callers from
			// painting over the split.
			e.IsBackgroundHandled = true;
		}

		private static Rectangle calculateHistogramRectangle(
			HistogramGroup histogramGroup, double histogramValue, Rectangle bounds)
		{
			var histogramRectangle = new Rectangle();
			var barsThicknessPercentage =
				VisualParametersUtils.GetHistogramBarsThicknessPercentage(
					histogramGroup.Thickness);
			// The bar height is the thickness fraction of the bounds height, rounded, and the bar
			// is aligned to the bottom.
			histogramRectangle.Height = (int)(bounds.Height * barsThicknessPercentage + 0.5);
			histogramRectangle.Y = bounds.Y + (bounds.Height - histogramRectangle.Height);

			switch (histogramGroup.AxisLocation)
			{
				case HistogramAxisLocation.Left:
					updateRectangleXAxisData(ref histogramRectangle, bounds, histogramValue, true);
					break;
				case HistogramAxisLocation.Right:
					// inverted values are used because bars are drawn from right to left instead
					// of left to right
					updateRectangleXAxisData(ref histogramRectangle, bounds, histogramValue, false);
					break;
				case HistogramAxisLocation.Automatic:
					// inverted values are used because bars are drawn from right to left if
					// histogram value is negative
					if (histogramValue > double.Epsilon)
						updateRectangleXAxisData(ref histogramRectangle, bounds, histogramValue, true);
					else
						updateRectangleXAxisData(ref histogramRectangle, bounds, histogramValue, false);
					break;
				case HistogramAxisLocation.Center:
					if (histogramValue > double.Epsilon)
					{
						// Positive values grow from the center to the right; for an odd width the
						// right half starts one pixel further right. For example, width 41 from X
						// 0 gives a right half at 21 with width 20.
						var additionalPixel = bounds.Width % 2 != 0 ? 1 : 0;
						var rightHalfBounds = new Rectangle(
							bounds.X + (bounds.Width / 2) + additionalPixel, bounds.Y,
							bounds.Width / 2, bounds.Height);
						updateRectangleXAxisData(ref histogramRectangle, rightHalfBounds, histogramValue, true);
					}
					else
					{
						// Zero or negative values fill the left half from the center toward the
						// left.
						var leftHalfBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width / 2, bounds.Height);
						updateRectangleXAxisData(ref histogramRectangle, leftHalfBounds, histogramValue, false);
					}
					break;
				default:
					// An unknown axis location is logged, and the rectangle keeps zero width, so
					// nothing visible is filled.
					Log.Error(
						string.Format("Incorrect histogram axis location: {0}",
									  histogramGroup.AxisLocation));
					break;
			}

			return histogramRectangle;
		}

		private static void updateRectangleXAxisData(
			ref Rectangle histogramRectangle, Rectangle bounds, double histogramValue,
			bool drawFromLeftToRight)
		{
			// Padding is applied first. The width is the absolute value times the padded width,
			// truncated; for example, a padded width of 98 and a value of −0.5 give 49.
			bounds = applyHistogramXAxisPadding(bounds, drawFromLeftToRight);
			histogramRectangle.Width = (int)Math.Abs(bounds.Width * histogramValue);
			if (drawFromLeftToRight)
				histogramRectangle.X = bounds.X;
			else
				histogramRectangle.X = bounds.X + (bounds.Width - histogramRectangle.Width);
		}

		/// <remarks>
		/// Without padding some artifacts may be displased:
		/// positve histogram may cross it's Widhth and border at neighboring cell.
		/// </remarks>
		private static Rectangle applyHistogramXAxisPadding(Rectangle bounds, bool drawFromLeftToRight)
		{
			// Bounds lose 2 pixels of width; right-to-left bars also start 2 pixels further right,
			// and the width never goes below zero. For example, X 10 and width 50 become X 12 and
			// width 48.
			bounds.Width -= 2;
			if (!drawFromLeftToRight)
				bounds.X += 2;
			if (bounds.Width < 0)
				bounds.Width = 0;
			return bounds;
		}

		#endregion
	}
}
