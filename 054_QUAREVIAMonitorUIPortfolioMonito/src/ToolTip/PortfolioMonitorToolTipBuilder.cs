namespace QUAREVIA.Monitor.UI.PortfolioMonitor.ToolTip
{
   using System;
   using System.Collections.Generic;
   using System.Windows.Forms;
   using System.Drawing;

   using QUAREVIA.Framework.Core.Utility;
   using QUAREVIA.Framework.UI.Controls.ToolTip;
   using QUAREVIA.Framework.UI.Controls.ToolTip.CustomControls;
   using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;

   using QUAREVIA.Market.Service.VisualParametersContract;
   using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;

   using QUAREVIA.Monitor.Domain.Data;
   using QUAREVIA.Monitor.Service.ComponentsContract;
   using QUAREVIA.Monitor.Service.MonitorControllerContract;
   using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
   using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
   using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;
   using QUAREVIA.Monitor.Service.Resources;
   using QUAREVIA.Monitor.UI.Domain;
   using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
   
   using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;

   using IPortfolioMonitorDataSource = Service.MonitorControllerContract.PortfolioMonitor.DataSource.IPortfolioMonitorDataSource;
   using PriceDisplayHintProvider = QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;

   /// <summary>
   /// Provides functionality to fill tool tip's content.
   /// </summary>
   /// <remarks>
   /// Tool tip contents consists of separate tool tip items.
   /// Handles different cell types including collection-like ones.
   /// </remarks>
   internal sealed class PortfolioMonitorToolTipBuilder
   {
      #region Types

      /// <summary>
      /// Sets table dimensions and scopes the cells update of the table control.
      /// </summary>
      internal sealed class ScopedTableControlUpdater: IDisposable
      {
         private readonly TableToolTipControl _tableControl;

         #region Construction

         /// <summary>
         /// Initializes a new instance of the <see cref="ScopedTableControlUpdater"/> class.
         /// </summary>
         /// <param name="tableControl">Table control.</param>
         /// <param name="columnsCount">Tooltip table columns count.</param>
         /// <param name="rowsCount">Tooltip table rows count.</param>
         public ScopedTableControlUpdater(TableToolTipControl tableControl, int columnsCount, int rowsCount)
         {
            this._tableControl = tableControl;

            tableControl.BeginCellsUpdate();
            // Dimensions are set inside the update scope, so resizing and filling cells lead to a
            // single optimisation pass on Dispose.
            tableControl.SetTableDimensions(columnsCount, rowsCount, new ColumnStyle(SizeType.AutoSize), new RowStyle(SizeType.AutoSize));
         }
         #endregion // Construction.

         #region Methods

         /// <summary>
         /// Performs object finalization.
         /// </summary>
         public void Dispose()
         {
            // TableToolTipControl control tries to optimize cells usage to reduce the size of the area it occupies 
            // when ends to update cells.
            this._tableControl.EndCellsUpdate(true);
         }
         #endregion // Methods.
      }
      #endregion // Types.

      #region Constants

      private const int MANDATORY_CELL_ROWS_COUNT = 3;
      private const int MANDATORY_DATA_UNAVAILABLE_ROWS_COUNT = 3;
      private const int MANDATORY_CONDITION_HEADER_ROWS_COUNT = 2;
      private const int MANDATORY_OUTPUT_HEADER_ITEMS_COUNT = 2;
      private const int MAX_DISPLAYED_INSTRUMENTS_COUNT = 10;
      private const int MAX_TOOLTIP_ITEM_WIDTH = 285;
      #endregion // Constants.

      #region Fields

      private readonly IPortfolioMonitorDataSource _dataSource;
      private readonly MonitorToolTipStyle _tooltipStyle;
      private readonly MonitorGridStyle _monitorGridStyle;

      /// <summary>
      /// Combine tooltips into a groups to optimize usage of resources.
      /// Each tooltip item type will have a single method to decide is it suitable 
      /// to refresh it's content with the values from other argument type.
      ///
      /// Reason: TableToolTipControl control preparation became expensive procedure, because of it's internal 
      /// cells collection optimization.This optimization is done every time when more then 1 cell is modified.
      /// This situation is also true for ordinary ToolTipItem-s, but in case of TableToolTipControl processing of large amount 
      /// of heatmap cells could take enormous amount of time.Suppose we shouldn't update TableToolTipControl - it'll cause us 
      /// to recreate TableToolTipControl every time when there is a need to draw it.
      /// Current implementation allow spend less time on TableToolTipControl construction because of TableToolTipItems grouping.
      /// </summary>
      private QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItemsCollection _currentToolTipItems;
      /// <summary>
      /// The table collection always holds one item that wraps _tableControl. Rebuilding that
      /// control's cells is cheaper than replacing the item.
      /// </summary>
      private readonly QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItemsCollection _tableToolTipItems;
      /// <summary>
      /// Text items are reused between hovers and rebuilt only when the condition count changes the
      /// needed item count.
      /// </summary>
      private readonly QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItemsCollection _textToolTipItems;
      private IMetadataProvider _metadataProvider;
      private TableToolTipControl _tableControl = new TableToolTipControl();
      private GetOrderTooltipTextDelegate _getOrderTooltipTextMethod;

      #endregion // Fields.

      #region Construction & Destruction

      /// <summary>
      /// Initializes a new instance of the <see cref="PortfolioMonitorToolTipBuilder"/> class.
      /// </summary>
      /// <param name="dataSource">Data source.</param>
      /// <param name="tooltipStyle">Tooltip's style.</param>
      /// <param name="gridStyle">Grid style.</param>
      public PortfolioMonitorToolTipBuilder(IPortfolioMonitorDataSource dataSource, MonitorToolTipStyle tooltipStyle, MonitorGridStyle gridStyle)
      {   
         this._dataSource = dataSource;
         this._tooltipStyle = tooltipStyle;
         this._monitorGridStyle = gridStyle;

         // AutoSize lets the control shrink or grow to the dimensions set on each refresh.
         this._tableControl.AutoSize = true;

         this._tableToolTipItems = new ToolTipItemsCollection();
         this._tableToolTipItems.Add(new CustomControlToolTipItem(_tableControl));

         this._textToolTipItems = new ToolTipItemsCollection();

         // By default.
         this._currentToolTipItems = this._tableToolTipItems;
      }
      #endregion // Construction & Destruction.

      #region Methods

      /// <summary>
      /// Refreshes the data.
      /// </summary>
      /// <param name="hitInfo">Hit info.</param>
      /// <param name="hoveredAreaInfo">Hovered area info.</param>
      /// <param name="content">Tool tip items collectio, which needs to be updated. 
      /// Updates it's content only when tool tip items changed.</param>
      /// <returns>Flag indicating, is there data to display in tool tip.</returns>
      public bool RefreshData(BandedGridHitInfo hitInfo, ViewAreaInfo hoveredAreaInfo, QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItemsCollection content)
      {
         QUAREVIAUtils.VerifyArgumentNotNull(hitInfo, "hitInfo");
         QUAREVIAUtils.VerifyArgumentNotNull(hoveredAreaInfo, "hoveredAreaInfo");

         var toolTipType = ViewAreaInfoProvider.ConvertToTooltipType(hoveredAreaInfo);
         if (toolTipType == PortfolioMonitorToolTipType.Empty)
         {
            return false;
         }

         // Without a column, the items from the previous refresh are shown again without being
         // updated.
         if (hoveredAreaInfo.Column != null)
         {
            if (!refreshData(toolTipType, hoveredAreaInfo))
            {
               return false;
            }
         }

         // Sets content, only after it was completely filled.
         if (!content.AreContentsEqual(this._currentToolTipItems))
         {
            content.SetRange(this._currentToolTipItems.ToArray());
         }

         return true;
      }

      /// <summary>
      /// Sets MetadataProvider.
      /// </summary>
      /// <param name="metadataProvider">The metadataProvider.</param>
      public void SetMetadataProvider(IMetadataProvider metadataProvider)
      {
         this._metadataProvider = metadataProvider;
      }

      /// <summary>
      /// Sets method to get additional tooltip text.
      /// </summary>
      /// <param name="getOrderTooltipTextDelegate">Delegate to get additional text.</param>
      public void SetOrderTooltipTextGetter(GetOrderTooltipTextDelegate getOrderTooltipTextDelegate)
      {
         this._getOrderTooltipTextMethod = getOrderTooltipTextDelegate;
      }

      /// <summary>
      /// Sets specified text to the given tool tip cell.
      /// </summary>
      /// <param name="item">Tool tip base item.</param>
      /// <param name="text">Text.</param>
      /// <param name="font">Font.</param>
      /// <param name="textColor">Allows to set specific text color.</param>
      public static void SetText(TextToolTipItem item, string text, Font font, Color textColor)
      {
         item.AutoSize = true;
         item.TextAlign = ContentAlignment.MiddleLeft;
         // Tabs are widened to four spaces before the text is assigned.
         item.Text = String.Concat(new[] { text }).Replace("\t", "    ");
         item.Font = font;
         // An empty color selects the custom scheme and other colors select the non-custom one.
         // The assigned TextColor is the value passed in either way.
         item.TextColorSchema = textColor == Color.Empty ? TextToolTipItem.ColorSchema.Custom : TextToolTipItem.ColorSchema.NoncustomScheme;
         item.TextColor = textColor;
      }

      /// <summary>
      /// Releases resources. 
      /// </summary>
      public void Dispose()
      {
         this.releaseContentsCache();
         this.releaseTableControl();
      }

      /// <summary>
      /// Refreshes the data.
      /// </summary>
      /// <param name="toolTipType">Tool tip type.</param>
      /// <param name="hoveredAreaInfo">Hovered area info.</param>
      /// <returns>Flag indicating, is there data to display in tool tip.</returns>
      private bool refreshData(PortfolioMonitorToolTipType toolTipType, ViewAreaInfo hoveredAreaInfo)
      {
         switch (toolTipType)
         {
            case PortfolioMonitorToolTipType.ChartHeader:
               this.updateConditionRelatedToolTipItem(hoveredAreaInfo, hoveredAreaInfo.Column.GetSpecificationCaption(false), hoveredAreaInfo.Column.CustomName, true);
               break;
            case PortfolioMonitorToolTipType.OutputHeader:
            case PortfolioMonitorToolTipType.ConditionHeader:
               // Output and condition headers are expected to be indicator columns, and the cast
               // throws otherwise.
               var conditionHeader = (IPortfolioMonitorIndicatorColumn)hoveredAreaInfo.Column;
               this.updateConditionRelatedToolTipItem(hoveredAreaInfo, conditionHeader.GetIndicatorSpecificationCaption(false), conditionHeader.CustomIndicatorName, false);
               break;
            case PortfolioMonitorToolTipType.LabelHeader:
            case PortfolioMonitorToolTipType.TradingHeader:
            case PortfolioMonitorToolTipType.UserValueHeader:
               this.updateColumnHeaderToolTipContent(hoveredAreaInfo.Column);
               break;
            case PortfolioMonitorToolTipType.SymbolCell:
               // A symbol button that has its own tooltip text takes precedence over the cell's
               // tooltip data.
               if ((hoveredAreaInfo.Button == null) || String.IsNullOrEmpty(hoveredAreaInfo.Button.ToolTip))
               {
                  return this.prepareAndUpdateSingleTextToolTipContent(hoveredAreaInfo);
               }

               this.updateSingleTextToolTipContent(hoveredAreaInfo.Button.ToolTip);
               break;
            case PortfolioMonitorToolTipType.CellDataUnavailable:
               this.updateDataUnavailableToolTipContent(hoveredAreaInfo.Cell.CellState);
               break;
            case PortfolioMonitorToolTipType.LabelCell:
            case PortfolioMonitorToolTipType.ConditionCell:
            case PortfolioMonitorToolTipType.OutputCell:
               this.updateValueCellToolTipContent(hoveredAreaInfo.Column, hoveredAreaInfo.PointedRow, hoveredAreaInfo.Cell);
               break;
            case PortfolioMonitorToolTipType.UserValueCell:
               return this.prepareAndUpdateSingleTextToolTipContent(hoveredAreaInfo);
            case PortfolioMonitorToolTipType.PriceCell:
               this.updatePriceCellToolTipContent(hoveredAreaInfo.PointedRow, (IPriceCell)hoveredAreaInfo.Cell);
               break;
            case PortfolioMonitorToolTipType.OrderSizeCell:
               this.updateSingleTextToolTipContent(PortfolioMonitor.OrderSizeToolTip);
               break;
            case PortfolioMonitorToolTipType.WorkingOrderInfo:
               string text = this.getOrderTooltipText(hoveredAreaInfo.Column, hoveredAreaInfo.PointedRow, hoveredAreaInfo.Cell);
               // No delegate, or an empty result, means there is no tooltip for working-order
               // info.
               if (String.IsNullOrEmpty(text))
               {
                  return false;
               }

               this.updateSingleTextToolTipContent(text);
               break;

            case PortfolioMonitorToolTipType.Empty:
               break;
            default:
               // Every known type is handled above, so reaching this point means a new tooltip
               // type was added without a case here.
               QUAREVIAUtils.Verify(false, "Invalid tool tip type: {0}.", toolTipType);
               break;
         }

         return true;
      }

      /// <summary>
      /// Releases each item in all contents.
      /// </summary>
      private void releaseContentsCache()
      {
         this._tableToolTipItems.DisposeItems();
         this._textToolTipItems.DisposeItems();
         // _currentToolTipItems always refers to one of the two collections above, so this
         // disposes the same items a second time.
         this._currentToolTipItems.DisposeItems();
      }

      /// <summary>
      /// Releases the memory allocated for table tool tip control.
      /// </summary>
      private void releaseTableControl()
      {
         if (this._tableControl == null)
         {
            return;
         }

         // Removes referece to tool tip from the owner's control collection.
         if (this._tableControl.Parent != null)
         {
            this._tableControl.Parent.Controls.Remove(this._tableControl);
            this._tableControl.Parent = null;
         }

         this._tableControl.Dispose();
         this._tableControl = null;
      }

      /// <summary>
      /// Updates the column header tooltip content.
      /// </summary>
      /// <param name="column">The column.</param>
      private void updateColumnHeaderToolTipContent(IPortfolioMonitorColumn column)
      {
         this.updateColumnHeaderToolTipContent(column.GetSpecificationCaption(false), column.CustomName, column.Description);
      }

      /// <summary>
      /// Sets the column header.
      /// </summary>
      /// <param name="columnCaption">Column caption.</param>
      /// <param name="columnCustomName">Column custom name.</param>
      private void setColumnHeaderToTableControl(string columnCaption, string columnCustomName)
      {
         if (!String.IsNullOrEmpty(columnCustomName))
         {
            // The custom name goes first and in bold, with a width limit so that long names wrap.
            // The caption follows in column 1.
            var tooltipTextItem = this._tableControl.SetTextCell(0, 0);

            tooltipTextItem.MaximumSize = new Size(MAX_TOOLTIP_ITEM_WIDTH, tooltipTextItem.MaximumSize.Height);
            this.setText(tooltipTextItem, columnCustomName, this._tooltipStyle.BoldTextFont);

            this.setText(this._tableControl.SetTextCell(1, 0), columnCaption);
         }
         else
         {
            this.setText(this._tableControl.SetTextCell(0, 0), columnCaption);
         }
      }

      private void updateColumnHeaderToolTipContent(string columnCaption, string columnCustomName, string columnDescriptino)
      {
         // This value is used as the column count: one for the caption alone, two when the custom
         // name comes first.
         int lastRowNumberForColumnName = String.IsNullOrEmpty(columnCustomName) ? 1 : 2;
         bool hasDescription = !String.IsNullOrEmpty(columnDescriptino);

         int rowsCount = hasDescription ? 2 : 1;

         using (new ScopedTableControlUpdater(this._tableControl, lastRowNumberForColumnName, rowsCount))
         {
            this.setColumnHeaderToTableControl(columnCaption, columnCustomName);

            if (hasDescription)
            {
               var tooltipTextItem = this._tableControl.SetTextCell(0, 1);
               tooltipTextItem.MaximumSize = new Size(MAX_TOOLTIP_ITEM_WIDTH, tooltipTextItem.MaximumSize.Height);

               this.setText(tooltipTextItem, columnDescriptino);
               // The description spans both columns so that it can wrap under the name and
               // caption.
               this._tableControl.SetColumnSpan(0, 1, 2);
            }
         }

         this._currentToolTipItems = this._tableToolTipItems;
      }

      private void updateConditionRelatedToolTipItem(ViewAreaInfo hoveredAreaInfo, string columnCaption, string columnCustomName, bool isChartHeader)
      {
         if ((hoveredAreaInfo.GroupStyle == default(ColumnGroupStyle)) ^ isChartHeader)
         {
            if (hoveredAreaInfo.Column.Match(ColumnTypeFilter.ConditionColumnFilter))
            {
               this.updateConditionsCountToolTipContent(hoveredAreaInfo.Column, columnCaption, columnCustomName);
               return;
            }

            this.updateAppliedConditionsToolTipContent(hoveredAreaInfo, columnCaption, columnCustomName);
            return;
         }

         this.updateColumnHeaderToolTipContent(columnCaption, columnCustomName, null);
      }

      /// <summary>
      /// Sets the separator.
      /// </summary>
      /// <param name="row">Row, where to put the separator.</param>
      /// <param name="showLine">Flag indicating whether to show line.</param>
      private void setSeparator(int row, bool showLine)
      {
         var item = this._tableControl.SetSeparatorRow(row);
         item.ShowLine = showLine;
         // The separator is two pixels high with its line offset by one, and its width comes from
         // the table layout.
         item.Size = new Size(0, 2);
         item.LineColor = this._tooltipStyle.SeparatorColor;
         item.LineOffset = 1;
      }

      /// <summary>
      /// Sets the body data.
      /// </summary>
      /// <param name="toolTipBodyData">Tool tip body data.</param>
      /// <param name="rowIndex">Row number.</param>
      /// <param name="makeNameBold">Indicates whether to show name in bold or not.</param>
      /// <param name="defaultValueColor">Default value color.</param>
      private void setBodyData(ToolTipBodyData toolTipBodyData, int rowIndex, bool makeNameBold, Color defaultValueColor)
      {
         var item = this._tableControl.SetTextCell(0, rowIndex);
         item.MaximumSize = new Size(MAX_TOOLTIP_ITEM_WIDTH, item.MaximumSize.Height);
         this.setText(item, toolTipBodyData.Name, makeNameBold ? this._tooltipStyle.BoldTextFont : this._tooltipStyle.NormalTextFont);

         // A shape is drawn only when the data is present. Missing data always shows the state's
         // short description in the inactive color instead.
         if ((toolTipBodyData.ShapeDrawer == null) || !toolTipBodyData.State.HasData)
         {
            var bodyDataItem = this._tableControl.SetTextCell(1, rowIndex);

            if (!toolTipBodyData.State.HasData)
            {
               SetText(
                  bodyDataItem,
                  toolTipBodyData.State.ShortDescription,
                  this._tooltipStyle.NormalTextFont,
                  this._tooltipStyle.InactiveTextColor);
               return;
            }

            // An empty item color falls back to the color from the cell's price display hint, or
            // black.
            var textColor = toolTipBodyData.Color.IsEmpty ? defaultValueColor : toolTipBodyData.Color;
            SetText(bodyDataItem, toolTipBodyData.Value, this._tooltipStyle.NormalPriceTextFont, textColor);
            return;
         }

         var shapeDataItem = this._tableControl.SetCustomDrawCell(1, rowIndex);
         setShape(shapeDataItem, toolTipBodyData.ShapeDrawer);
      }

      
      private string getOrderTooltipText(IPortfolioMonitorColumn column, IPortfolioMonitorRow row, IPortfolioMonitorCell cell)
      {
         if (this._getOrderTooltipTextMethod == null)
         {
            return String.Empty;
         }

         return this._getOrderTooltipTextMethod(column, row, cell);
      }

      /// <summary>
      /// Gets the sorted display symbols.
      /// </summary>
      /// <param name="rows">Collection of rows, which should be scanned.</param>
      /// <returns>List of symbols.</returns>
      private static IList<string> getSortedDisplaySymbols(ICollection<IPortfolioMonitorRow> rows)
      {
         var displaySymbols = new List<string>(rows.Count);

         foreach (IPortfolioMonitorRow row in rows)
         {
            displaySymbols.Add(row.SymbolSpecification.DisplaySymbol);
         }

         // The sort uses the current culture's string comparison.
         displaySymbols.Sort();
         return displaySymbols;
      }

      /// <summary>
      /// Sets the display symbols.
      /// </summary>
      /// <param name="displaySymbols">The display symbols.</param>
      /// <param name="startPosition">Position from which to start displaying symbols.</param>
      /// <param name="isFiltered">Indicates whether row is filtered or not.</param>
      /// <param name="columnSpan">The column span.</param>
      private void setDisplaySymbols(IList<string> displaySymbols, int startPosition, bool isFiltered, int columnSpan)
      {
         string template = isFiltered
            ? QUAREVIA.Monitor.Service.Resources.PortfolioMonitor.FilteredRowsToolTipTemplate
            : QUAREVIA.Monitor.Service.Resources.PortfolioMonitor.UnfilteredRowsToolTipTemplate;
         Font font = isFiltered ? this._tooltipStyle.NormalTextFont : this._tooltipStyle.CursiveTextFont;

         // Unfiltered symbols start after the filtered ones, so the limit subtracts startPosition.
         // If 10 or more filtered symbols are shown, no unfiltered symbol gets a row.
         for (int i = 0; i < Math.Min(MAX_DISPLAYED_INSTRUMENTS_COUNT - startPosition, displaySymbols.Count); ++i)
         {
            // 2 rows added as title and header.
            int rowIndex = 2 + startPosition + i;
            this.setText(this._tableControl.SetTextCell(0, rowIndex), String.Format(template, displaySymbols[i]), font);
            // Column 1 is cleared because the span on column 0 may not cover a cell from the
            // previous layout.
            this.setText(this._tableControl.SetTextCell(1, rowIndex), String.Empty);
            this._tableControl.SetColumnSpan(0, rowIndex, columnSpan);
         }
      }

      /// <summary>
      /// Updates the data unavailable tool tip content.
      /// </summary>
      /// <param name="cellState">State of the cell.</param>
      private void updateDataUnavailableToolTipContent(MonitorCellState cellState)
      {
         using (new ScopedTableControlUpdater(this._tableControl, 1, MANDATORY_DATA_UNAVAILABLE_ROWS_COUNT))
         {
            this.setText(this._tableControl.SetTextCell(0, 0), cellState.LongDescription);
            this.setSeparator(1, showLine: false);
            // Empty details leave the third row blank instead of showing "()".
            string details = String.IsNullOrEmpty(cellState.DescriptionDetails)
               ? String.Empty
               : String.Format("({0})", cellState.DescriptionDetails);
            this.setText(this._tableControl.SetTextCell(0, 2), details, this._tooltipStyle.CursiveTextFont);
         }

         this._currentToolTipItems = this._tableToolTipItems;
      }

      private bool prepareAndUpdateSingleTextToolTipContent(ViewAreaInfo hoveredAreaInfo)
      {
         var toolTipData = hoveredAreaInfo.Cell.GetToolTipData();
         if (toolTipData == null)
         {
            return false;
         }

         this.updateSingleTextToolTipContent(toolTipData.FirstTitle);
         return true;
      }

      /// <summary>
      /// Updates the single text tool tip content.
      /// </summary>
      /// <param name="text">Text.</param>
      private void updateSingleTextToolTipContent(string text)
      {
         using (new ScopedTableControlUpdater(this._tableControl, 1, 1))
         {
            this.setText(this._tableControl.SetTextCell(0, 0), text);
         }

         this._currentToolTipItems = this._tableToolTipItems;
      }

      /// <summary>
      /// Updates the condition tool tip content.
      /// </summary>
      /// <param name="column">Column to update content for.</param>
      /// <param name="columnCaption">Column caption.</param>
      /// <param name="columnCustomName">Column custom name.</param>
      private void updateConditionsCountToolTipContent(IPortfolioMonitorColumn column, string columnCaption, string columnCustomName)
      {
         // Filtered rows come first so the bold active count and the italic list keep their order.
         // Each list is sorted by display symbol.
         var filteredRows = getSortedDisplaySymbols(this._dataSource.CollectRowsWithActiveConditions(true, column));
         var unfilteredRows = getSortedDisplaySymbols(this._dataSource.CollectRowsWithActiveConditions(false, column));

         // The combined count of filtered and unfiltered symbols is capped at
         // MAX_DISPLAYED_INSTRUMENTS_COUNT. For example, 7 filtered and 6 unfiltered give 13, so
         // 10 are displayed and one more row holds the overflow sign.
         bool isMaxConditionCountReached = (filteredRows.Count + unfilteredRows.Count) > MAX_DISPLAYED_INSTRUMENTS_COUNT;

         int displayedConditionsCount = isMaxConditionCountReached
            ? MAX_DISPLAYED_INSTRUMENTS_COUNT
            : filteredRows.Count + unfilteredRows.Count;
         //// Title + separator + MAX_DISPLAYED_INSTRUMENTS_COUNT + <possible dots> + column name.
         int rowsCount = MANDATORY_CONDITION_HEADER_ROWS_COUNT + displayedConditionsCount + (isMaxConditionCountReached ? 1 : 0);
         // With no symbols to list, the separator row is not needed, so the table keeps only the
         // title row.
         if (displayedConditionsCount == 0)
         {
            --rowsCount;
         }

         bool filtered = filteredRows.Count > 0;

         // The active count goes in its own column after the caption, or after the custom name and
         // caption. This makes 1, 2 or 3 columns.
         int columnCount = filtered ? 2 : 1;

         bool hasCustomName = !String.IsNullOrEmpty(columnCustomName);
         if (hasCustomName)
         {
            columnCount++;
         }

         using (new ScopedTableControlUpdater(this._tableControl, columnsCount: columnCount, rowsCount: rowsCount))
         {
            this.setColumnHeaderToTableControl(columnCaption, columnCustomName);

            if (filtered)
            {
               int rowIndex = hasCustomName ? 2 : 1;
               // Only the number of filtered rows is shown as the active count. The unfiltered
               // rows are listed but are not counted.
               this.setText(this._tableControl.SetTextCell(rowIndex, 0), String.Format(Resource.ActiveConditionsCountToolTipTemplate, filteredRows.Count), this._tooltipStyle.BoldTextFont);
            }

            if (displayedConditionsCount > 0)
            {
               this.setSeparator(1, showLine: true);
               this.setDisplaySymbols(filteredRows, 0, true, columnCount);
               // startPosition is filteredRows.Count, so the unfiltered rows follow the filtered
               // ones directly.
               this.setDisplaySymbols(unfilteredRows, filteredRows.Count, false, columnCount);

               if (isMaxConditionCountReached)
               {
                  // Row 12 comes from the two title and separator rows plus ten symbol rows. That
                  // holds only while MAX_DISPLAYED_INSTRUMENTS_COUNT is 10 and
                  // MANDATORY_CONDITION_HEADER_ROWS_COUNT is 2.
                  this.setText(this._tableControl.SetTextCell(0, 12), PortfolioMonitor.MaxConditionCountReachedSign);
               }
            }
         }

         this._currentToolTipItems = this._tableToolTipItems;
      }

      /// <summary>
      /// Updates the value cell tool tip content.
      /// </summary>
      /// <param name="column">Column.</param>
      /// <param name="row">Row.</param>
      /// <param name="cell">Cell.</param>
      private void updateValueCellToolTipContent(IPortfolioMonitorColumn column, IPortfolioMonitorRow row, IPortfolioMonitorCell cell)
      {
         // Content.
         ToolTipData toolTipData = cell.GetToolTipData();

         // Conditions + heatmap.
         int conditionsCount = (toolTipData.SimpleConditionsData != null ? toolTipData.SimpleConditionsData.Count : 0) + ((cell.HeatmapValue.HasValue) ? 1 : 0);
         // Condition rows need caption metadata, so they are skipped when no provider is set, even
         // if the cell has conditions.
         bool visualParametersEnabled = this._metadataProvider != null && conditionsCount != 0;

         // Three fixed rows hold the title and two separators. They are followed by one row per
         // content item, then one separator and one row per condition, plus one for the heatmap,
         // when visual parameters are shown. For example, 2 content rows, 1 condition and a
         // heatmap give 3 + 2 + 1 + 2 = 8.
         int rowsCount = MANDATORY_CELL_ROWS_COUNT + toolTipData.ContentData.Count + (!visualParametersEnabled ? 0 : 1 + conditionsCount);
         const int COLUMNS_COUNT = 2; 

         using (new ScopedTableControlUpdater(this._tableControl, COLUMNS_COUNT, rowsCount))
         {
            var firstTipItem = this._tableControl.SetTextCell(0, 0);
            this.setText(firstTipItem, toolTipData.FirstTitle, this._tooltipStyle.BoldTextFont);

            var secondTipItem = this._tableControl.SetTextCell(1, 0);
            secondTipItem.MaximumSize = new Size(MAX_TOOLTIP_ITEM_WIDTH, secondTipItem.MaximumSize.Height);
            this.setText(secondTipItem, toolTipData.SecondTitle, this._tooltipStyle.BoldTextFont);

            this.setSeparator(1, true);
            this.setSeparator(2, true);

            Color defaultValueColor = Color.Black;
            PriceDisplayHintProvider.PriceDisplayHint? hint = this._dataSource.GetCellPriceDisplayHint(column, row);
            if (hint != null)
            {
               defaultValueColor = this._monitorGridStyle.GetCellCustomColors(hint, false).ForeColor;
            }

            for (int i = 0; i < toolTipData.ContentData.Count; ++i)
            {
               var toolTipBodyData = toolTipData.ContentData[i];

               // The first content row is bold only when others follow it, so a single value is
               // never emphasised.
               bool showInBold = i == 0 && toolTipData.ContentData.Count > 1;

               this.setBodyData(toolTipBodyData, MANDATORY_CELL_ROWS_COUNT + i, showInBold, defaultValueColor);
            }

            if (visualParametersEnabled)
            {
               this.setupVisualParametersToolTip(cell, toolTipData);
            }
         }

         this._currentToolTipItems = this._tableToolTipItems;
      }

      /// <summary>
      /// Updates the price cell tool tip content.
      /// </summary>
      /// <param name="row">Row.</param>
      /// <param name="cell">Price cell, to get data from.</param>
      private void updatePriceCellToolTipContent(IPortfolioMonitorRow row, IPriceCell cell)
      {
         var hoverData = cell.GetPriceToolTipData();
         // Without hover data only the hint title row is shown. With it the table has 3 columns,
         // symbol with price and volume, and 8 rows: hint, separator, header, two separators, ask,
         // bid, and last trade or settlement.
         int columnsCount = (hoverData == null) ? 1 : 3;
         int rowsCount = (hoverData == null) ? 1 : 8;
         using (new ScopedTableControlUpdater(this._tableControl, columnsCount: columnsCount, rowsCount: rowsCount))
         {
            int rowIndex = 0;

            // First row - hint title.
            var hintTextItem = this._tableControl.SetTextCell(0, rowIndex);
            // The hint spans all columns so a one-column layout and a three-column layout start
            // the same way.
            this._tableControl.SetColumnSpan(0, rowIndex, columnsCount);
            this.setText(hintTextItem, PortfolioMonitor.PriceToolTipHint);
            rowIndex++;

            if (hoverData != null)
            {
               // Empty row with separators.
               this.setSeparator(rowIndex++, true);

               // Column header.
               this.setText(this._tableControl.SetTextCell(0, rowIndex), row.SymbolSpecification.DisplaySymbol, this._tooltipStyle.BoldTextFont);
               this.setText(this._tableControl.SetTextCell(1, rowIndex), PortfolioMonitor.PriceToolTipPriceColumnHeader);
               this.setText(this._tableControl.SetTextCell(2, rowIndex), PortfolioMonitor.PriceToolTipVolumeColumnHeader);
               rowIndex++;

               // Empty row with separators.
               this.setSeparator(rowIndex++, true);
               this.setSeparator(rowIndex++, true);

               // Best ask row.
               this.setText(this._tableControl.SetTextCell(0, rowIndex), PortfolioMonitor.PriceToolTipBestAskRowHeader);
               this.setPriceToolTipValueText(1, rowIndex, hoverData.AskPrice);
               this.setPriceToolTipValueText(2, rowIndex, hoverData.LastAskVolume);
               rowIndex++;

               // Best bid row.
               this.setText(this._tableControl.SetTextCell(0, rowIndex), PortfolioMonitor.PriceToolTipBestBidRowHeader);
               this.setPriceToolTipValueText(1, rowIndex, hoverData.BidPrice);
               this.setPriceToolTipValueText(2, rowIndex, hoverData.LastBidVolume);
               rowIndex++;

               // Last trade or settlement row.
               if (!String.IsNullOrEmpty(hoverData.LastTrade))
               {
                  this.setText(this._tableControl.SetTextCell(0, rowIndex), PortfolioMonitor.PriceToolTipLastTradeRowHeader);
                  this.setPriceToolTipValueText(1, rowIndex, hoverData.LastTrade);
                  this.setPriceToolTipValueText(2, rowIndex, hoverData.LastTradeVolume);
               }
               else
               {
                  this.setText(this._tableControl.SetTextCell(0, rowIndex), PortfolioMonitor.PriceToolTipSettlementRowHeader);
                  this.setPriceToolTipValueText(1, rowIndex, hoverData.Settlement);
                  this.setPriceToolTipValueText(2, rowIndex, null);
               }
            }
         }

         this._currentToolTipItems = this._tableToolTipItems;
      }

      /// <summary>
      /// Sets the price tool tip value text.
      /// </summary>
      /// <param name="columnIndex">Index of the column.</param>
      /// <param name="rowIndex">Index of the row.</param>
      /// <param name="value">Value.</param>
      private void setPriceToolTipValueText(int columnIndex, int rowIndex, string value)
      {
         var tipTextItem = this._tableControl.SetTextCell(columnIndex, rowIndex);
         // Empty values are shown as the short "not configured" text in the inactive color, so
         // that no cell is blank.
         string text = String.IsNullOrEmpty(value) ? Resource.DataRequestNotConfiguredShort : value;
         Color color = String.IsNullOrEmpty(value) ? this._tooltipStyle.InactiveTextColor : this._tooltipStyle.TextColor;

         SetText(tipTextItem, text, this._tooltipStyle.NormalPriceTextFont, color);
      }

      /// <summary>
      /// Sets up the visual parameters tool tip.
      /// </summary>
      /// <param name="cell">Cell.</param>
      /// <param name="toolTipData">Tool tip data.</param>
      private void setupVisualParametersToolTip(IPortfolioMonitorCell cell, ToolTipData toolTipData)
      {
         // The visual parameters separator goes right after the last content row, which keeps the
         // row count in updateValueCellToolTipContent in agreement.
         int rowIndex = MANDATORY_CELL_ROWS_COUNT + toolTipData.ContentData.Count;

         this.setSeparator(rowIndex, true);

         if (toolTipData.SimpleConditionsData != null)
         {
            foreach (var condition in toolTipData.SimpleConditionsData)
            {
               ++rowIndex;

               // The caption comes from the metadata provider, which is set whenever this method
               // runs, because visualParametersEnabled requires it.
               var nameString = this._metadataProvider.SimpleConditionMetadata.GetParameterMetadata(SimpleConditionParameters.All, condition).Caption;
               this.setText(this._tableControl.SetTextCell(0, rowIndex), nameString, this._tooltipStyle.NormalTextFont);
               this.setText(this._tableControl.SetTextCell(1, rowIndex), String.Empty);
            }
         }

         // If cell has specific visual parameters metadata (heatmap is actually it).
         if (cell.HeatmapValue.HasValue)
         {
            ++rowIndex;

            var nameString = this._metadataProvider.HeatmapMetadata.Caption;
            // The heatmap value is formatted as a percentage, so 0.25 shows as "25.00 %" with the
            // current culture's pattern.
            var valueString = cell.HeatmapValue.Value.ToString("P");

            this.setText(this._tableControl.SetTextCell(0, rowIndex), nameString, this._tooltipStyle.NormalTextFont);
            this.setText(this._tableControl.SetTextCell(1, rowIndex), valueString, this._tooltipStyle.NormalTextFont);
         }
      }

      /// <summary>
      /// Updates the applied conditions tool tip content.
      /// </summary>
      /// <param name="hoveredAreaInfo">Hovered area info.</param>
      /// <param name="columnCaption">Column caption.</param>
      /// <param name="columnCustomName">Column custom name.</param>
      private void updateAppliedConditionsToolTipContent(ViewAreaInfo hoveredAreaInfo, string columnCaption, string columnCustomName)
      {
         var column = hoveredAreaInfo.Column;
         IList<Pair<string, int>> disaplyNames = this._dataSource.CollectOutputActiveConditionsCount(column);
         // Items are laid out as two header items and then groups of separator, name and count.
         // For 2 conditions that makes 2 + 3 * 2 = 8 items, matching initializeTextToolTipItems.
         this.initializeTextToolTipItems(disaplyNames.Count);

         int itemIndex = 0;
         // Column header.
         var headerTextItem = (TextToolTipItem)this._textToolTipItems[itemIndex];
         itemIndex++;

         var headerColumnTextItem = (TextToolTipItem)this._textToolTipItems[itemIndex];

         bool hasCustomName = !String.IsNullOrEmpty(columnCustomName);
         if (hasCustomName)
         {
            headerTextItem.MaximumSize = new Size(MAX_TOOLTIP_ITEM_WIDTH, headerTextItem.MaximumSize.Height);
            this.setText(headerTextItem, columnCustomName, this._tooltipStyle.BoldTextFont);
            this.setText(headerColumnTextItem, columnCaption);
         }
         else
         {
            this.setText(headerTextItem, columnCaption);
            // Without a custom name the second header item is cleared, so reused items show no
            // stale text.
            this.setText(headerColumnTextItem, String.Empty);
         }

         // Condition names.
         for (int i = 0; i < disaplyNames.Count; ++i)
         {
            // Separator.
            itemIndex++;
            // Name.
            itemIndex++;
            var conditionName = (TextToolTipItem)this._textToolTipItems[itemIndex];
            this.setText(conditionName, disaplyNames[i].First);
            // Count.
            itemIndex++;
            var conditionCount = (TextToolTipItem)this._textToolTipItems[itemIndex];
            this.setText(conditionCount, String.Format(Resource.ActiveConditionsCountToolTipTemplate, disaplyNames[i].Second), this._tooltipStyle.BoldTextFont);
         }

         this._currentToolTipItems = this._textToolTipItems;
      }

      /// <summary>
      /// Sets the text.
      /// </summary>
      /// <param name="item">Item.</param>
      /// <param name="text">Text.</param>
      private void setText(TextToolTipItem item, string text)
      {
         this.setText(item, text, this._tooltipStyle.NormalTextFont);
      }

      /// <summary>
      /// Sets the text.
      /// </summary>
      /// <param name="item">Item.</param>
      /// <param name="text">Text.</param>
      /// <param name="font">Font.</param>
      private void setText(TextToolTipItem item, string text, Font font)
      {
         SetText(item, text, font, this._tooltipStyle.TextColor);
      }

      /// <summary>
      /// Sets the shape.
      /// </summary>
      /// <param name="item">Item.</param>
      /// <param name="conditionShapeDrawer">Condition shape drawer.</param>
      private static void setShape(CustomDrawToolTipItem item, IConditionShapeDrawer conditionShapeDrawer)
      {
         item.DrawPadding = new Padding(2);
         item.Dock = DockStyle.Left;
         item.Size = new Size(20, 20);
         // When the shape drawer is off, a null callback leaves the cell empty instead of drawing
         // a shape.
         item.DrawCallback = conditionShapeDrawer.IsOn
            ? (Graphics graphics, Rectangle cellBounds, HorizontalAlignment alignment) =>
            {
               var shapeRectangle = conditionShapeDrawer.GetShape(cellBounds, alignment);
               // The shape image is drawn stretched to the full cell bounds.
               graphics.DrawImage(shapeRectangle, cellBounds);
            }
            : null;
      }

      /// <summary>
      /// Initializes the text tool tip items.
      /// </summary>
      /// <param name="conditionsCount">Condition count.</param>
      private void initializeTextToolTipItems(int conditionsCount)
      {
         // Row 1 and 2 is name and type of column.
         // Row in cycle - separator condition name + number of enabled assigned columns.
         // MANDATORY_OUTPUT_HEADER_ITEMS_COUNT - name, type.
         // 3 * conditionsCount - separator + condition name + condition value.
         if (this._textToolTipItems.Count == MANDATORY_OUTPUT_HEADER_ITEMS_COUNT + (3 * conditionsCount))
         {
            return;
         }

         this._textToolTipItems.DisposeItems();
         for (int i = 0; i < MANDATORY_OUTPUT_HEADER_ITEMS_COUNT; ++i)
         {
            this._textToolTipItems.Add(new TextToolTipItem());
         }

         for (int i = 0; i < conditionsCount; ++i)
         {
            // Only the first separator is created with true, which sets it apart from the later
            // ones.
            this._textToolTipItems.Add(new SeparatorToolTipItem(i == 0));
            this._textToolTipItems.Add(new TextToolTipItem());
            this._textToolTipItems.Add(new TextToolTipItem());
         }
      }
      #endregion // Methods.

      #region Types

      /// <summary>
      /// Gets additional text for cell
      /// </summary>
      /// <param name="column">Column.</param>
      /// <param name="row">Row.</param>
      /// <param name="cell">Cell.</param>
      /// <returns>Additional text.</returns>
      public delegate string GetOrderTooltipTextDelegate(IPortfolioMonitorColumn column, IPortfolioMonitorRow row, IPortfolioMonitorCell cell);
      #endregion
   }
}
