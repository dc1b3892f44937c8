/*
 * Draws each cell of the HTML label as markup through HtmlLabelText, in the cell appearance's font
 * and fore colour.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors.HtmlLabel
{
    /// <summary>Paints a cell of a <see cref="RepositoryItemInTableHtmlLabel"/>: its value as <see cref="HtmlLabelText"/> markup.</summary>
    internal class InTableHtmlLabelPainter : TextEditPainter
    {
        /// <inheritdoc/>
        protected override void DrawString(ControlGraphicsInfoArgs info, Rectangle bounds, string text, AppearanceObject appearance)
        {
            var viewInfo = info.ViewInfo as BaseEditViewInfo;
            // The item's display text has its tags removed, so the markup is read from the raw
            // value when it is a string; any other value falls back to the text passed in.
            var markup = viewInfo != null && viewInfo.EditValue is string ? (string)viewInfo.EditValue : text;
            HtmlLabelText.Draw(info.Graphics, markup, bounds, appearance.GetFont(), appearance.GetForeColor());
        }
    }
}
