/*
 * Changes how the in-table button editor draws its text area and each button, falling back to the
 * base painting for items of other types. Before a button is drawn, the item's handlers get a
 * CustomDrawButtonEventArgs; the flags they leave choose the face, a fill or neither, and any icon
 * is drawn last.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>
    /// Paints the buttons of a <see cref="RepositoryItemInTableButtonEdit"/> as its
    /// <see cref="RepositoryItemInTableButtonEdit.CustomDrawButton"/> handlers decide: the face, or a
    /// fill, and then the icon.
    /// </summary>
    internal class InTableButtonEditPainter : ButtonEditPainter
    {
        /// <summary>Leaves the text area unfilled when the editor uses its parent's background.</summary>
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            var viewInfo = info.ViewInfo as ButtonEditViewInfo;
            var item = viewInfo == null ? null : viewInfo.Item as RepositoryItemInTableButtonEdit;
            // Another item type, or one painting its own background: the base draws background and
            // text as usual.
            if (item == null || !item.UseParentBackground)
            {
                base.DrawContent(info);
                return;
            }
            // With the parent's background in use only the text is drawn, so whatever lies behind
            // the editor shows through.
            if (viewInfo.AllowDrawText)
            {
                DrawString(info, viewInfo.GetTextBounds(), viewInfo.DisplayText, viewInfo.Appearance);
            }
        }

        /// <summary>Cuts the start of a text too long for its bounds when the settings ask for it.</summary>
        protected override void DrawString(ControlGraphicsInfoArgs info, Rectangle bounds, string text, AppearanceObject appearance)
        {
            var viewInfo = info.ViewInfo as ButtonEditViewInfo;
            var item = viewInfo == null ? null : viewInfo.Item as RepositoryItemInTableButtonEdit;
            if (item != null && item.UseAdvancedTruncationFromRightToLeft && !string.IsNullOrEmpty(text))
            {
                text = TruncateFromLeft(info.Graphics, text, appearance.GetFont(), bounds.Width);
            }
            base.DrawString(info, bounds, text, appearance);
        }

        /// <summary>
        /// <paramref name="text"/> if it fits <paramref name="width"/>; otherwise its longest end
        /// that fits after a leading ellipsis.
        /// </summary>
        internal static string TruncateFromLeft(Graphics g, string text, Font font, int width)
        {
            const string ELLIPSIS = "\u2026";
            if (measure(g, text, font) <= width)
            {
                return text;
            }
            // Drops one more leading character each pass and keeps the first, thus longest, tail
            // that fits after the ellipsis: a path ending in "file.txt" in a narrow cell shows as
            // "…file.txt". Each pass measures again, so the cost grows with the text's length.
            for (int start = 1; start < text.Length; start++)
            {
                string candidate = ELLIPSIS + text.Substring(start);
                if (measure(g, candidate, font) <= width)
                {
                    return candidate;
                }
            }
            // Not even a one-character tail fits, so the ellipsis alone is returned, whether or
            // not it fits itself.
            return ELLIPSIS;
        }

        private static float measure(Graphics g, string text, Font font)
        {
            // The typographic format measures without the usual padding, trailing spaces count,
            // and a layout width of int.MaxValue keeps the text on one line.
            using (var format = new StringFormat(StringFormat.GenericTypographic) { FormatFlags = StringFormatFlags.MeasureTrailingSpaces })
            {
                return g.MeasureString(text, font, int.MaxValue, format).Width;
            }
        }

        /// <inheritdoc/>
        protected override void DrawButton(ButtonEditViewInfo viewInfo, EditorButtonObjectInfoArgs info)
        {
            var item = viewInfo == null ? null : viewInfo.Item as RepositoryItemInTableButtonEdit;
            if (item == null)
            {
                base.DrawButton(viewInfo, info);
                return;
            }
            // Handlers see the cell value and the button before anything is drawn; with no
            // handler, ToDrawButton stays true and the base face is drawn.
            var e = new CustomDrawButtonEventArgs(viewInfo.EditValue, info);
            item.RaiseCustomDrawButton(e);
            var bounds = info.Bounds;
            if (e.ToDrawButton)
            {
                base.DrawButton(viewInfo, info);
            }
            else if (e.ToFillBackground)
            {
                var color = e.FillBackgroundColor;
                if (color.IsEmpty)
                {
                    // With no fill colour given, the back appearance is used when the item's
                    // button properties ask for it or the button has no appearance of its own.
                    var appearance = item.InTableButtonProperties.UseBackAppearance || info.Appearance == null
                        ? info.BackAppearance : info.Appearance;
                    color = appearance == null ? Color.Empty : appearance.GetBackColor();
                }
                // An empty or fully transparent colour, or bounds with no area, draws nothing.
                if (!color.IsEmpty && color.A > 0 && bounds.Width > 0 && bounds.Height > 0)
                {
                    info.Cache.FillRectangle(color, bounds);
                }
            }
            if (e.Icon != null)
            {
                var icon = e.Icon;
                // The icon keeps its own size and is centred: bounds 20 by 16 and a 16 by 16 icon
                // give offsets 2 and 0. An icon larger than the button starts before its left or
                // top edge.
                info.Graphics.DrawImage(icon, bounds.X + (bounds.Width - icon.Width) / 2,
                    bounds.Y + (bounds.Height - icon.Height) / 2, icon.Width, icon.Height);
            }
        }
    }
}
