using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;

namespace QUAREVIA.Framework.UI.Controls.ToolTip.CustomControls
{
    /// <summary>
    /// A table of tooltip items (text, custom-drawn or empty cells, separator rows). Cells keep
    /// their items between updates, so refreshing a tooltip only changes texts. Between
    /// <see cref="BeginCellsUpdate"/> and <see cref="EndCellsUpdate"/> the cells that are set are
    /// recorded; a successful update then removes the items of the cells that were not set.
    /// </summary>
    public class TableToolTipControl : TableLayoutPanel
    {
        private readonly HashSet<Control> _cellsSetInUpdate = new HashSet<Control>();
        private bool _isUpdating;

        /// <summary>
        /// Creates an empty table.
        /// </summary>
        public TableToolTipControl()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.Transparent;
            Margin = Padding.Empty;
            Padding = Padding.Empty;
        }

        /// <summary>
        /// Sets the number of columns and rows, each column and row with a copy of the given style.
        /// </summary>
        public void SetTableDimensions(int columnCount, int rowCount, ColumnStyle columnStyle, RowStyle rowStyle)
        {
            SuspendLayout();
            ColumnCount = columnCount;
            RowCount = rowCount;
            ColumnStyles.Clear();
            RowStyles.Clear();
            for (int i = 0; i < columnCount; i++)
            {
                ColumnStyles.Add(new ColumnStyle(columnStyle.SizeType, columnStyle.Width));
            }
            for (int i = 0; i < rowCount; i++)
            {
                RowStyles.Add(new RowStyle(rowStyle.SizeType, rowStyle.Height));
            }

            // Items left outside the new dimensions are dropped.
            var outside = new List<Control>();
            foreach (Control control in Controls)
            {
                TableLayoutPanelCellPosition position = GetCellPosition(control);
                if (position.Column >= columnCount || position.Row >= rowCount)
                {
                    outside.Add(control);
                }
            }
            foreach (Control control in outside)
            {
                removeItem(control);
            }
            ResumeLayout(!_isUpdating);
        }

        /// <summary>
        /// Returns the text item of the cell, creating it when the cell holds something else.
        /// </summary>
        public TextToolTipItem SetTextCell(int column, int row)
        {
            return setCell(column, row, () => new TextToolTipItem());
        }

        /// <summary>
        /// Returns the custom-drawn item of the cell, creating it when the cell holds something else.
        /// </summary>
        public CustomDrawToolTipItem SetCustomDrawCell(int column, int row)
        {
            return setCell(column, row, () => new CustomDrawToolTipItem());
        }

        /// <summary>
        /// Empties the cell.
        /// </summary>
        public void SetEmptyCell(int column, int row)
        {
            Control existing = GetControlFromPosition(column, row);
            if (existing != null)
            {
                removeItem(existing);
            }
        }

        /// <summary>
        /// Returns the separator that spans the whole <paramref name="row"/>, creating it when the
        /// row holds something else.
        /// </summary>
        public SeparatorToolTipItem SetSeparatorRow(int row)
        {
            SeparatorToolTipItem separator = setCell(0, row, () => new SeparatorToolTipItem(true));
            separator.Dock = DockStyle.Fill;
            for (int column = 1; column < ColumnCount; column++)
            {
                SetEmptyCell(column, row);
            }
            SetColumnSpan(separator, System.Math.Max(1, ColumnCount));
            return separator;
        }

        /// <summary>
        /// Lets the item of the cell span <paramref name="columnSpan"/> columns.
        /// </summary>
        public void SetColumnSpan(int column, int row, int columnSpan)
        {
            Control control = GetControlFromPosition(column, row);
            if (control == null)
            {
                return;
            }

            for (int i = column + 1; i < column + columnSpan && i < ColumnCount; i++)
            {
                Control covered = GetControlFromPosition(i, row);
                if (covered != null && covered != control)
                {
                    removeItem(covered);
                }
            }
            SetColumnSpan(control, columnSpan);
        }

        /// <summary>
        /// Starts an update of the cells.
        /// </summary>
        public void BeginCellsUpdate()
        {
            SuspendLayout();
            _isUpdating = true;
            _cellsSetInUpdate.Clear();
        }

        /// <summary>
        /// Ends an update of the cells. When <paramref name="updated"/>, the items of the cells not
        /// set during the update are removed, so that the table takes no more room than its content.
        /// </summary>
        public void EndCellsUpdate(bool updated)
        {
            if (updated)
            {
                var unused = new List<Control>();
                foreach (Control control in Controls)
                {
                    if (!_cellsSetInUpdate.Contains(control))
                    {
                        unused.Add(control);
                    }
                }
                foreach (Control control in unused)
                {
                    removeItem(control);
                }
            }

            _cellsSetInUpdate.Clear();
            _isUpdating = false;
            ResumeLayout(true);
        }

        private T setCell<T>(int column, int row, System.Func<T> create)
            where T : Control
        {
            Control existing = GetControlFromPosition(column, row);
            var item = existing as T;
            if (item == null)
            {
                if (existing != null)
                {
                    removeItem(existing);
                }
                item = create();
                item.Margin = Padding.Empty;
                Controls.Add(item, column, row);
            }
            _cellsSetInUpdate.Add(item);
            return item;
        }

        private void removeItem(Control control)
        {
            Controls.Remove(control);
            _cellsSetInUpdate.Remove(control);
            control.Dispose();
        }
    }
}
