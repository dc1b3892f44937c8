using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList;

namespace QUAREVIA.Framework.UI.Controls.Table.TreeList
{
    /// <summary>
    /// Paints the cells and column headers of a <see cref="TreeListTable"/> in its
    /// <see cref="TreeListTableStyle"/>: text cells over the row background the table has already
    /// filled, the first column as row headers when the style asks for it, the dividers between
    /// cells, and headers with their splitters. A table uses it once it is given with
    /// <see cref="TreeListTable.SetTablePaintHelper"/>; derived helpers paint their own content
    /// around the base calls.
    /// </summary>
    public class TreeListTablePaintHelper
    {
        private readonly TreeListTableStyle _tableStyle;

        /// <summary>Creates a helper that paints in <paramref name="tableStyle"/>.</summary>
        public TreeListTablePaintHelper(TreeListTableStyle tableStyle)
        {
            _tableStyle = tableStyle.EnsureArgumentNotNull("tableStyle");
        }

        /// <summary>
        /// Paints a node cell: the row-header background for the first column when the style draws
        /// it as row headers, then <see cref="CustomDrawNodeCellEventArgs.CellText"/> (or the
        /// cell's editor when it is not a text editor), then the dividers. The background of a
        /// data cell is left as it is, so a fill made before this call stays.
        /// </summary>
        public virtual void DrawNodeCell(CustomDrawNodeCellEventArgs e)
        {
            var bounds = e.Bounds;
            bool isRowHeader = _tableStyle.FirstColumnAsRowHeaders && e.Column != null && e.Column.VisibleIndex == 0;
            if (isRowHeader)
            {
                e.Cache.FillRectangle(_tableStyle.HeaderBackColor, bounds);
            }
            var editViewInfo = e.EditViewInfo;
            if (editViewInfo == null || (editViewInfo is TextEditViewInfo && !(editViewInfo is ButtonEditViewInfo)))
            {
                if (!string.IsNullOrEmpty(e.CellText))
                {
                    var textBounds = editViewInfo != null ? editViewInfo.GetTextBounds() : bounds;
                    if (textBounds.Width <= 0 || textBounds.Height <= 0)
                    {
                        textBounds = bounds;
                    }
                    e.Appearance.DrawString(e.Cache, e.CellText, textBounds);
                }
            }
            else
            {
                if (e.CellText != editViewInfo.DisplayText)
                {
                    editViewInfo.SetDisplayText(e.CellText);
                }
                editViewInfo.Item.CreatePainter().Draw(new ControlGraphicsInfoArgs(editViewInfo, e.Cache, bounds));
            }
            drawDividers(e.Cache, bounds);
            e.Handled = true;
        }

        /// <summary>
        /// Paints a column header: the header background of the style, the splitter edges and
        /// <see cref="CustomDrawColumnHeaderEventArgs.Caption"/> in the header text colour.
        /// </summary>
        public virtual void DrawColumn(CustomDrawColumnHeaderEventArgs e)
        {
            var bounds = e.Bounds;
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                e.Handled = true;
                return;
            }
            e.Cache.FillRectangle(_tableStyle.HeaderBackColor, bounds);
            var g = e.Cache.Graphics;
            g.DrawLine(e.Cache.GetPen(_tableStyle.HeaderSplitterLeftColor), bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1);
            g.DrawLine(e.Cache.GetPen(_tableStyle.HeaderSplitterRightColor), bounds.Right - 1, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
            g.DrawLine(e.Cache.GetPen(_tableStyle.RowColumnDividerColor), bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            if (!string.IsNullOrEmpty(e.Caption))
            {
                e.Appearance.ForeColor = _tableStyle.HeaderTextColor;
                e.Appearance.DrawString(e.Cache, e.Caption, e.CaptionRect);
            }
            e.Handled = true;
        }

        private void drawDividers(GraphicsCache cache, Rectangle bounds)
        {
            var color = _tableStyle.RowColumnDividerColor;
            if (color.A == 0)
            {
                return;
            }
            var pen = cache.GetPen(color);
            cache.Graphics.DrawLine(pen, bounds.Right - 1, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
            cache.Graphics.DrawLine(pen, bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
        }
    }
}
