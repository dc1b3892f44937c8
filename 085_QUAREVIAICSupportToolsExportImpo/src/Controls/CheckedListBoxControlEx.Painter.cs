/*
 * Draws each checked list item with the base list painter, then paints a custom 11x11 check box
 * over the item's glyph rectangle. The framework CheckBox defaults supply the colors, using the
 * active set unless the check args report the Disabled state. Drawing runs inside a graphics
 * container translated to the centered box origin, so the framework routines paint at the origin.
 * The container is restored in a finally block.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.CheckBox;
using QUAREVIA.Framework.UI.Controls.Utility;

using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

using CheckBox = QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox;
using ControlPaint = QUAREVIA.Framework.UI.Controls.Utility.ControlPaint;

namespace QUAREVIA.ICSupportTools.ExportImport.Controls
{
    internal sealed class CheckedListBoxPainterEx : DevExpress.XtraEditors.Drawing.BaseListBoxPainter
    {
        protected override void DrawItemCore(ControlGraphicsInfoArgs info, BaseListBoxViewInfo.ItemInfo itemInfo, ListBoxDrawItemEventArgs e)
        {
            base.DrawItemCore(info, itemInfo, e);

            // The cast requires item infos of CheckedItemInfo type, such as the CheckedItemInfoEx
            // created by CheckedListBoxViewInfoEx. Any other item type throws here.
            CheckedListBoxViewInfo.CheckedItemInfo checkedItem = (CheckedListBoxViewInfo.CheckedItemInfo)itemInfo;
            CheckState checkState = checkedItem.CheckArgs.CheckState;
            var enabled = checkedItem.CheckArgs.State != DevExpress.Utils.Drawing.ObjectState.Disabled;

            GraphicsContainer originalState = e.Graphics.BeginContainer();
            try
            {
                Rectangle glyphRectangle = checkedItem.CheckArgs.GlyphRect;
                int glyphRecX = glyphRectangle.X;
                int glyphRecY = glyphRectangle.Y;
                int glyphRecWidth = glyphRectangle.Width;
                int glyphRecHeight = glyphRectangle.Height;

                const int checkBoxWidth = 11;
                const int checkBoxHeight = 11;

                // Centers the box in the glyph rectangle. With X=2 and width 17, the offset is 2 +
                // (17-11)/2 = 5. Integer division drops half pixels, so an odd leftover shifts the
                // box left or up.
                e.Graphics.TranslateTransform(
                    glyphRecX + (glyphRecWidth - checkBoxWidth) / 2,
                    glyphRecY + (glyphRecHeight - checkBoxHeight) / 2);

                Color checkMarkColor = enabled
                                           ? CheckBox.DEFAULT_ACTIVE_CHECKMARK_COLOR
                                           : CheckBox.DEFAULT_DISABLED_CHECKMARK_COLOR;

                Color fillColor = enabled
                                      ? CheckBox.DEFAULT_ACTIVE_FILL_COLOR
                                      : CheckBox.DEFAULT_DISABLED_FILL_COLOR;

                Color leftTopBorderColor = enabled
                                               ? CheckBox.DEFAULT_ACTIVE_LEFT_TOP_BORDER_COLOR
                                               : CheckBox.DEFAULT_DISABLED_LEFT_TOP_BORDER_COLOR;

                Color bottomRighBorderColor = enabled
                                                  ? CheckBox.DEFAULT_ACTIVE_BOTTOM_RIGHT_BORDER_COLOR
                                                  : CheckBox.DEFAULT_DISABLED_BOTTOM_RIGHT_BORDER_COLOR;

                Color shadowColor = enabled
                                        ? CheckBox.DEFAULT_ACTIVE_SHADOW_COLOR
                                        : CheckBox.DEFAULT_DISABLED_SHADOW_COLOR;

                // DrawCheckBox and DrawCheckBoxMark get no coordinates, so the translation above
                // is all that positions them.
                ControlPaint.DrawCheckBox(e.Graphics, fillColor, leftTopBorderColor, bottomRighBorderColor, shadowColor);
                ControlPaint.DrawCheckBoxMark(e.Graphics, checkMarkColor, checkState);
            }
            finally
            {
                // The translation is undone even if drawing throws, so later items are not drawn
                // at an offset. The check args' Cache is cleared for every item either way.
                e.Graphics.EndContainer(originalState);
                checkedItem.CheckArgs.Cache = null;
            }
        }
    }
}
