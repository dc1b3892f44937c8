/*
 * Builds and refreshes the item list for a tooltip on the instrument monitor grid. The constructor
 * asks the build info for its tooltip type (column header, expanded row, collapsed row, data cell
 * or empty cell) and creates blank items, or a sized table control, shaped for that type.
 * TryUpdate later fills in texts and cells, but only while the existing items still have the
 * count, types and table dimensions the new build info needs. When they don't, it returns false
 * and leaves the caller's collection alone. On success, the caller's collection is replaced only
 * when it does not already hold the same item instances in the same order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;
using QUAREVIA.Framework.UI.Controls.ToolTip.CustomControls;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Monitor.UI.Domain;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.ToolTip
{
    #region InstrumentMonitorToolTipContentInfo

    internal sealed class
        InstrumentMonitorToolTipContentInfo : IDisposable
    {
        /// <summary>
        /// Data cell table header: row 0 holds an empty corner and the column caption, and rows 1
        /// and 2 are thin separator rows, so data rows start at row 3.
        /// </summary>
        private const int CELL_TOOLTIP_FIXED_ROWS_COUNT = 3;
        /// <summary>
        /// Expanded condition table header: row 0 holds the row caption and the active count, and
        /// row 1 is a separator, so condition rows start at row 2.
        /// </summary>
        private const int EXPANDED_CONDITION_HEADER_FIXED_ROWS_COUNT = 2;

        private readonly MonitorToolTipStyle _toolTipStyle;
        /// <summary>
        /// Items created once by setUpContent. Their number and types form the layout that every
        /// tryUpdate branch checks before writing. Set to null by Dispose.
        /// </summary>
        private List<ToolTipItemBase> _toolTipItems = new List<ToolTipItemBase>();

        /// <summary>
        /// The build info is only used here to choose and size the layout. Texts and cells stay
        /// blank until TryUpdate fills them.
        /// </summary>
        public InstrumentMonitorToolTipContentInfo(
            InstrumentMonitorToolTipBuildInfo buildInfo,
            MonitorToolTipStyle toolTipStyle)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(buildInfo, "buildInfo");
            _toolTipStyle = QUAREVIAUtils.EnsureArgumentNotNull(toolTipStyle, "toolTipStyle");

            setUpContent(buildInfo);
        }

        /// <summary>
        /// False when the tooltip type matched none of the cases in setUpContent, since no items
        /// are added then.
        /// </summary>
        public bool HasContent
        {
            get { return _toolTipItems.Count > 0; }
        }

        /// <summary>
        /// A false result tells the caller the layout no longer fits and this instance must be
        /// rebuilt. Some items may already have been written before a later check failed.
        /// </summary>
        public bool TryUpdate(ToolTipItemsCollection items, InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(items, "items");
            QUAREVIAUtils.VerifyArgumentNotNull(buildInfo, "buildInfo");

            if (!tryUpdate(buildInfo))
            {
                return false;
            }

            // Skips SetRange when the collection already holds these exact instances, so an
            // unchanged layout is not re-added on every refresh.
            if (!itemsEqual(items))
            {
                items.SetRange(_toolTipItems.ToArray());
            }
            return true;
        }

        /// <summary>
        /// Compares by position and by reference, not by content, because the same item objects are
        /// reused across updates.
        /// </summary>
        private bool itemsEqual(ToolTipItemsCollection items)
        {
            if (items.Count != _toolTipItems.Count)
            {
                return false;
            }

            for (int i = 0; i < _toolTipItems.Count; ++i)
            {
                if (!ReferenceEquals(items[i], _toolTipItems[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The type is computed again here. If it changed since construction, the count and type
        /// checks in the chosen branch fail and false is returned. An unknown type also returns
        /// false.
        /// </summary>
        private bool tryUpdate(InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            switch (buildInfo.CalcToolTipType())
            {
                case InstrumentMonitorToolTipType.Column:
                    return tryUpdateSingleTextToolTip(buildInfo.Column.LongCaption);

                case InstrumentMonitorToolTipType.ExpandedRow:
                    return tryUpdateExpandedRowToolTipContent(buildInfo);

                case InstrumentMonitorToolTipType.CollapsedRow:
                    return tryUpdateCollapsedRowToolTipContent(buildInfo);

                case InstrumentMonitorToolTipType.Cell:
                    return tryUpdateCellToolTipContent(buildInfo);

                case InstrumentMonitorToolTipType.EmptyCell:
                    return tryUpdateEmptyCellToolTipContent(buildInfo);
            }

            return false;
        }

        private void setUpContent(InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            switch (buildInfo.CalcToolTipType())
            {
                case InstrumentMonitorToolTipType.Column:
                    setUpSingleTextToolTipContent();
                    break;

                case InstrumentMonitorToolTipType.ExpandedRow:
                    setUpExpandedRowToolTipContent(buildInfo);
                    break;

                case InstrumentMonitorToolTipType.CollapsedRow:
                    setUpCollapsedRowToolTipContent(buildInfo);
                    break;

                case InstrumentMonitorToolTipType.Cell:
                    setUpCellToolTipContent(buildInfo);
                    break;

                case InstrumentMonitorToolTipType.EmptyCell:
                    setUpEmptyCellToolTipContent();
                    break;
            }
        }

        /// <summary>
        /// Three items: the state's long description, a separator without the gray line, and the
        /// state's details.
        /// </summary>
        private void setUpEmptyCellToolTipContent()
        {
            _toolTipItems.Add(new TextToolTipItem());
            _toolTipItems.Add(new SeparatorToolTipItem(false));
            _toolTipItems.Add(new TextToolTipItem());
        }

        private bool tryUpdateEmptyCellToolTipContent(InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            if (_toolTipItems.Count != 3)
            {
                return false;
            }

            if (!checkTypeOfItems<TextToolTipItem>(0))
            {
                return false;
            }
            setMiddleCenterText(0, buildInfo.Cell.State.LongDescription, _toolTipStyle.NormalTextFont);

            if (!checkTypeOfItems<SeparatorToolTipItem>(1) ||
                !checkTypeOfItems<TextToolTipItem>(2))
            {
                return false;
            }
            // The details are wrapped in parentheses and shown in the cursive font, below the
            // normal-font description.
            setMiddleCenterText(2, String.Format("({0})", buildInfo.Cell.State.DescriptionDetails), _toolTipStyle.CursiveTextFont);

            return true;
        }

        // single text tooltip
        private void setUpSingleTextToolTipContent()
        {
            _toolTipItems.Add(new TextToolTipItem());
        }

        /// <summary>
        /// Used for column headers and for expanded rows that are not condition rows. It needs
        /// exactly one text item.
        /// </summary>
        private bool tryUpdateSingleTextToolTip(string text)
        {
            if (_toolTipItems.Count != 1 || !checkTypeOfItems<TextToolTipItem>(0))
            {
                return false;
            }
            setMiddleCenterText(0, text, _toolTipStyle.NormalTextFont);

            return true;
        }

        /// <summary>
        /// Adds one text item per row from createParentAndChildRows, plus a second text item for
        /// the active count on condition rows. A separator goes before every row except the first,
        /// and only the one right after the parent draws a gray line. Example: a parent and two
        /// children, one of them a condition, give text, separator(gray), text, text, separator,
        /// text.
        /// </summary>
        private void setUpCollapsedRowToolTipContent(
            InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            var rows = createParentAndChildRows(buildInfo);
            for (int i = 0; i < rows.Count; ++i)
            {
                if (i != 0)
                {
                    _toolTipItems.Add(new SeparatorToolTipItem(i == 1 /*drawGrayLine*/));
                }

                _toolTipItems.Add(new TextToolTipItem());
                if (rows[i].IsCondition)
                {
                    _toolTipItems.Add(new TextToolTipItem());
                }
            }
        }

        private bool tryUpdateCollapsedRowToolTipContent(
            InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            var rows = createParentAndChildRows(buildInfo);
            // The expected count is derived from the same row list with the same rule as the setup
            // loop. If a child was added, removed or changed its condition status, the counts
            // differ and the update fails.
            if (_toolTipItems.Count != calculateCollapsedRowExpectedItemsCount(rows))
            {
                return false;
            }

            // Starts at -1 and is pre-incremented before each use, so the items are visited in the
            // order the setup loop created them.
            int itemIndex = -1;
            for (int i = 0; i < rows.Count; ++i)
            {
                if (i != 0)
                {
                    // try update separator
                    if (!checkTypeOfItems<SeparatorToolTipItem>(++itemIndex))
                    {
                        return false;
                    }
                }

                // try update row text
                if (!checkTypeOfItems<TextToolTipItem>(++itemIndex))
                {
                    return false;
                }

                var row = rows[i];
                var rowCaption = row.LongCaption;
                setMiddleCenterText(itemIndex, rowCaption, _toolTipStyle.NormalTextFont);
                if (rows[i].IsCondition)
                {
                    // draw cell text
                    if (!checkTypeOfItems<TextToolTipItem>(++itemIndex))
                    {
                        return false;
                    }

                    // Stays empty when there are no active conditions. The parent can be a
                    // condition row with zero, while such children are already filtered out.
                    string cellText = String.Empty;
                    if (row.ActiveConditionsCount > 0)
                    {
                        cellText = String.Format(
                            Resource.ActiveConditionsCountToolTipTemplate, row.ActiveConditionsCount);
                    }

                    setMiddleCenterText(itemIndex, cellText, _toolTipStyle.BoldTextFont);
                }
            }
            return true;
        }

        /// <summary>
        /// A condition row gets a two-column table with N + 2 rows for N active conditions (3
        /// conditions give 5 rows), or one row when there are none.
        /// </summary>
        private void setUpExpandedRowToolTipContent(
            InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            if (!buildInfo.Row.IsCondition)
            {
                setUpSingleTextToolTipContent();
                return;
            }
            int rowCount = (buildInfo.Row.ActiveConditionsCount > 0)
                ? (buildInfo.Row.ActiveConditionsCount + EXPANDED_CONDITION_HEADER_FIXED_ROWS_COUNT) : 1;
            setUpTableToolTipControl(buildInfo, 2, rowCount);
        }

        private bool tryUpdateExpandedRowToolTipContent(
            InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            if (!buildInfo.Row.IsCondition)
            {
                return tryUpdateSingleTextToolTip(buildInfo.Row.LongCaption);
            }

            // If the row's condition status changed since setup, the item shape no longer matches
            // and this fails.
            if (_toolTipItems.Count != 1 ||
                !checkTypeOfItems<CustomControlToolTipItem>(0))
            {
                return false;
            }

            var table = ((CustomControlToolTipItem)_toolTipItems[0]).CustomControl as TableToolTipControl;
            if (table == null)
            {
                return false;
            }

            // The update is bracketed by Begin/EndCellsUpdate, and EndCellsUpdate is told whether
            // every check passed.
            table.BeginCellsUpdate();
            var updated = tryUpdateExpandedRowToolTipContent(buildInfo, table);
            table.EndCellsUpdate(updated);
            return updated;
        }

        private bool tryUpdateExpandedRowToolTipContent(
            InstrumentMonitorToolTipBuildInfo buildInfo, TableToolTipControl tableControl)
        {
            // The row count is derived from the current active condition cells and must equal the
            // one used at setup, or the dimension check fails.
            var conditionCells = new List<IVirtualTableCellUI>(buildInfo.Row.ActiveConditionCells);
            int rowCount = (conditionCells.Count > 0)
                ? (conditionCells.Count + EXPANDED_CONDITION_HEADER_FIXED_ROWS_COUNT) : 1;

            // check grid dimensions
            if (tableControl.ColumnCount != 2 ||
                tableControl.RowCount != rowCount)
            {
                return false;
            }

            // Cell arguments are (column, row). Row 0 shows the caption in column 0 and the count
            // in column 1.
            setMiddleLeftText(tableControl.SetTextCell(0, 0), buildInfo.Row.LongCaption, _toolTipStyle.NormalTextFont, _toolTipStyle.TextColor);

            string activeConditionsCountText = String.Empty;
            if (conditionCells.Count > 0)
            {
                activeConditionsCountText = String.Format(
                    Resource.ActiveConditionsCountToolTipTemplate, conditionCells.Count);
                // draw separator
                setSeparator(tableControl, 1, EXPANDED_CONDITION_HEADER_FIXED_ROWS_COUNT);
            }
            setMiddleLeftText(tableControl.SetTextCell(1, 0), activeConditionsCountText, _toolTipStyle.BoldTextFont, _toolTipStyle.TextColor);

            // Each active condition shows its column's long caption in column 0 and an empty text
            // in column 1, starting under the header rows.
            for (int i = 0; i < conditionCells.Count; ++i)
            {
                var conditionCell = conditionCells[i];

                setMiddleLeftText(tableControl.SetTextCell(0, i + EXPANDED_CONDITION_HEADER_FIXED_ROWS_COUNT), // SKIPPED TABLE'S HEADER!!!
                    conditionCell.Column.LongCaption, _toolTipStyle.NormalTextFont, _toolTipStyle.TextColor);

                setMiddleLeftText(tableControl.SetTextCell(
                    1, i + EXPANDED_CONDITION_HEADER_FIXED_ROWS_COUNT), // SKIPPED TABLE'S HEADER!!!
                    String.Empty, _toolTipStyle.NormalTextFont, _toolTipStyle.TextColor);
            }
            return true;
        }

        /// <summary>
        /// Two columns, with one row per entry from createCellRows plus the three header rows. A
        /// collapsed row that shows two children gives 3 + 3 = 6 rows.
        /// </summary>
        private void setUpCellToolTipContent(InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            var rows = createCellRows(buildInfo);

            int rowCount = rows.Count + CELL_TOOLTIP_FIXED_ROWS_COUNT;
            setUpTableToolTipControl(buildInfo, 2, rowCount);
        }

        private bool tryUpdateCellToolTipContent(
            InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            if (_toolTipItems.Count != 1 || !checkTypeOfItems<CustomControlToolTipItem>(0))
            {
                return false;
            }

            var table = ((CustomControlToolTipItem)_toolTipItems[0]).CustomControl as TableToolTipControl;
            if (table == null)
            {
                return false;
            }

            table.BeginCellsUpdate();

            var updated = tryUpdateCellToolTipContent(buildInfo, table);
            table.EndCellsUpdate(updated);

            return updated;
        }

        private bool tryUpdateCellToolTipContent(
            InstrumentMonitorToolTipBuildInfo buildInfo, TableToolTipControl tableControl)
        {
            // Recomputed from live data. A child condition cell that gains or loses a shape
            // changes the row count, and the dimension check then fails.
            var rows = createCellRows(buildInfo);

            // check grid dimensions
            if (tableControl.ColumnCount != 2 ||
                tableControl.RowCount != rows.Count + CELL_TOOLTIP_FIXED_ROWS_COUNT)
            {
                return false;
            }

            tableControl.SetEmptyCell(0, 0);
            setSeparator(tableControl, 1, 2);
            setSeparator(tableControl, 2, 2);
            setMiddleLeftText(tableControl.SetTextCell(1, 0), buildInfo.Column.ShortCaption, _toolTipStyle.BoldTextFont, _toolTipStyle.TextColor);

            for (int i = 0; i < rows.Count; ++i)
            {
                // The value shown for each row is the cell where that row meets the tooltip's
                // column.
                var cell = buildInfo.Table.GetCell(buildInfo.Column, rows[i]);

                var rowHeaderItem = tableControl.SetTextCell(0, i + CELL_TOOLTIP_FIXED_ROWS_COUNT);
                var rowHeaderFont = getRowHeaderFont(i, rows.Count);
                setMiddleLeftText(rowHeaderItem, cell.Caption, rowHeaderFont, _toolTipStyle.TextColor);

                // Three value forms: a condition cell with data gets a 20x20 left-docked drawing
                // cell, any other cell with data gets its text in the price font, and a cell
                // without data shows its state's short description in the inactive color.
                if (cell.State.HasData)
                {
                    if (cell.Row.IsCondition)
                    {
                        var drawItem = tableControl.SetCustomDrawCell(
                            1, i + CELL_TOOLTIP_FIXED_ROWS_COUNT);
                        drawItem.DrawPadding = new Padding(2);
                        drawItem.Dock = DockStyle.Left;
                        drawItem.Size = new Size(20, 20);

                        // draw shape and/or back color in accordance with the specified settings
                        bool toDraw = cell.ToDrawShape || cell.ToFillBackground;
                        // The callback is null when the cell asks for neither a shape nor a
                        // background fill. Otherwise it draws the image from GetShape into the
                        // cell bounds passed at draw time.
                        drawItem.DrawCallback = (toDraw)
                            ? new CustomDrawDelegate(delegate(Graphics graphics, Rectangle cellBounds, HorizontalAlignment alignment)
                            {
                                graphics.DrawImage(cell.GetShape(cellBounds, alignment), cellBounds);
                            }) : null;
                    }
                    else
                    {
                        var valueItem = tableControl.SetTextCell(1, i + CELL_TOOLTIP_FIXED_ROWS_COUNT);
                        // An empty cell color falls back to black.
                        var forecolor = (cell.TextColor.IsEmpty) ? Color.Black : cell.TextColor;
                        setMiddleLeftText(valueItem, cell.Text, _toolTipStyle.NormalPriceTextFont, forecolor);
                    }
                }
                else
                {
                    setMiddleLeftText(tableControl.SetTextCell(1, i + CELL_TOOLTIP_FIXED_ROWS_COUNT),
                        cell.State.ShortDescription, _toolTipStyle.NormalTextFont, _toolTipStyle.InactiveTextColor);
                }
            }
            return true;
        }

        #region implementation

        // checks if the specified item(-s) should be of type T
        private bool checkTypeOfItems<T>(params int[] indices)
        {
            if (indices == null || indices.Length == 0)
            {
                return checkTypeOfAllItems<T>();
            }

            foreach (var index in indices)
            {
                if (!(_toolTipItems[index] is T))
                {
                    return false;
                }
            }
            return true;
        }

        // checks if all items should be of type T
        private bool checkTypeOfAllItems<T>()
        {
            foreach (var item in _toolTipItems)
            {
                if (!(item is T))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the shared text settings first, then sets the color, which setText does not
        /// touch.
        /// </summary>
        private static void setMiddleLeftText(TextToolTipItem item, string text, Font font, Color textColor)
        {
            setText(item, text, font, ContentAlignment.MiddleLeft);
            item.TextColor = textColor;
        }

        /// <summary>
        /// The cast relies on the caller having checked with checkTypeOfItems that this index holds
        /// a text item.
        /// </summary>
        private void setMiddleCenterText(int toolTipItemIndex, string text, Font font)
        {
            setText((TextToolTipItem)_toolTipItems[toolTipItemIndex], text, font, ContentAlignment.MiddleCenter);
        }

        /// <summary>
        /// Auto-sizes the item and removes padding so it fits its text.
        /// </summary>
        private static void setText(TextToolTipItem item, string text, Font font, ContentAlignment alignment)
        {
            item.TextAlign = alignment;
            item.AutoSize = true;
            item.TextPadding = new Padding(0);
            item.Text = text;
            item.Font = font;
        }

        /// <summary>
        /// Starts with the hovered row. For a collapsed row it adds every child except condition
        /// children whose cell has data but neither a shape nor a background, since those have
        /// nothing to draw. Non-condition children are always added.
        /// </summary>
        private static List<IVirtualTableRowUI> createCellRows(InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            var rows = new List<IVirtualTableRowUI>() { buildInfo.Row };

            if (buildInfo.IsRowCollapsed)
            {
                foreach (var childRow in buildInfo.Row.ChildRows)
                {
                    if (childRow.IsCondition)
                    {
                        var cell = buildInfo.Table.GetCell(buildInfo.Column, childRow);
                        if (!cell.ToDrawShape && !cell.ToFillBackground &&
                            cell.State.HasData)
                        {
                            continue;
                        }
                    }
                    rows.Add(childRow);
                }
            }
            return rows;
        }

        /// <summary>
        /// Uses the hovered row's parent, or the row itself when it has no parent, followed by its
        /// children. Condition children are kept only when they have active conditions.
        /// </summary>
        private static List<IVirtualTableRowUI> createParentAndChildRows(InstrumentMonitorToolTipBuildInfo buildInfo)
        {
            var parent = buildInfo.Row.ParentRow ?? buildInfo.Row;
            var rows = new List<IVirtualTableRowUI>();

            rows.Add(parent);
            foreach (var childRow in parent.ChildRows)
            {
                if (!childRow.IsCondition || childRow.ActiveConditionsCount != 0)
                {
                    rows.Add(childRow);
                }
            }
            return rows;
        }

        /// <summary>
        /// The null check makes repeated calls do nothing. The foreach casts each item to
        /// IDisposable.
        /// </summary>
        private void disposeToolTipItems()
        {
            if (_toolTipItems == null)
            {
                return;
            }

            foreach (IDisposable item in _toolTipItems)
            {
                item.Dispose();
            }
            _toolTipItems.Clear();
            _toolTipItems = null;
        }

        /// <summary>
        /// Turns the given table row into a separator that shows a line of the style's separator
        /// color, with the given height and zero width.
        /// </summary>
        private void setSeparator(
            TableToolTipControl tableControl, int row, int height)
        {
            var separator = tableControl.SetSeparatorRow(row);
            separator.ShowLine = true;
            separator.Size = new Size(0, height);
            separator.LineOffset = 0;
            separator.LineColor = _toolTipStyle.SeparatorColor;
        }

        /// <summary>
        /// Sizes the table control supplied by the build info, with auto-sized columns and rows,
        /// and wraps it as the only item. This is the single-item layout the expanded and cell
        /// updates look for.
        /// </summary>
        private void setUpTableToolTipControl(
            InstrumentMonitorToolTipBuildInfo buildInfo, int columnCount, int rowCount)
        {
            var tableControl = buildInfo.TableControl;
            tableControl.SetTableDimensions(
                columnCount, rowCount,
                new ColumnStyle(SizeType.AutoSize),
                new RowStyle(SizeType.AutoSize));

            _toolTipItems.Add(new CustomControlToolTipItem(tableControl));
        }

        /// <summary>
        /// Bold only for the first row, and only when child rows follow it. A lone row uses the
        /// normal font.
        /// </summary>
        Font getRowHeaderFont(int rowIndex, int rowsCount)
        {
            return ((rowIndex == 0) && (rowsCount > 1))
                 ? _toolTipStyle.BoldTextFont : _toolTipStyle.NormalTextFont;
        }

        /// <summary>
        /// Mirrors the setup loop: two text items for a condition row, one for any other row, plus
        /// one separator per row after the first. For rows [plain parent, condition child, plain
        /// child] this gives 1 + (2 + 1) + (1 + 1) = 6.
        /// </summary>
        private static int calculateCollapsedRowExpectedItemsCount(
            IList<IVirtualTableRowUI> rows)
        {
            const int ONE_SEPARATOR = 1;
            const int TWO_TEXT_BOXES = 2;
            const int TEXT_BOX = 1;

            int expectedItemsCount = 0;

            for (int i = 0; i < rows.Count; ++i)
            {
                expectedItemsCount += rows[i].IsCondition
                    ? TWO_TEXT_BOXES : TEXT_BOX;

                if (i != 0)
                {
                    expectedItemsCount += ONE_SEPARATOR;
                }
            }
            return expectedItemsCount;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes every item and clears the list, so HasContent and TryUpdate must not be called
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            disposeToolTipItems();
        }

        #endregion
    }

    #endregion
}
