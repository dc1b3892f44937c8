// Stands in for the DevExpress library: paints a list box.
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>Paints a list box: the background, then each shown item through <see cref="DrawItemCore"/>.</summary>
    public class BaseListBoxPainter : BaseControlPainter
    {
        /// <inheritdoc />
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            var viewInfo = (BaseListBoxViewInfo)info.ViewInfo;
            Color back = viewInfo.Appearance.GetBackColor();
            info.Cache.FillRectangle(back.IsEmpty ? SystemColors.Window : back, viewInfo.ClientRect);
            foreach (BaseListBoxViewInfo.ItemInfo item in viewInfo.VisibleItems)
            {
                var e = new ListBoxDrawItemEventArgs(info.Cache, item.Bounds, item.Item, item.Index, item.State);
                DrawItemCore(info, item, e);
            }
        }

        /// <summary>Draws one item: the selection background, the check glyph of a checked item, the text and the focus frame.</summary>
        protected virtual void DrawItemCore(ControlGraphicsInfoArgs info, BaseListBoxViewInfo.ItemInfo itemInfo, ListBoxDrawItemEventArgs e)
        {
            var viewInfo = (BaseListBoxViewInfo)info.ViewInfo;
            if (!itemInfo.BackColor.IsEmpty)
                info.Cache.FillRectangle(itemInfo.BackColor, itemInfo.Bounds);
            var checkedItem = itemInfo as CheckedListBoxViewInfo.CheckedItemInfo;
            if (checkedItem != null)
            {
                checkedItem.CheckArgs.Cache = info.Cache;
                CheckEditPainter.DrawCheck(checkedItem.CheckArgs);
            }
            Color fore = itemInfo.Enabled ? itemInfo.ForeColor : SystemColors.GrayText;
            using (StringFormat format = viewInfo.Appearance.GetStringFormat())
            {
                Rectangle textRect = itemInfo.TextRect;
                textRect.Inflate(-2, 0);
                info.Graphics.DrawString(itemInfo.Text ?? string.Empty, viewInfo.Appearance.GetFont(), info.Cache.GetSolidBrush(fore), textRect, format);
            }
            if (itemInfo.IsFocused)
                Utils.Paint.XPaint.Graphics.DrawFocusRectangle(info.Graphics, itemInfo.Bounds, fore, itemInfo.BackColor);
        }
    }
}
