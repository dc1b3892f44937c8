using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors.HtmlLabel
{
    /// <summary>
    /// The settings of a label shown in table cells whose text carries simple markup (bold runs,
    /// highlighted runs and line breaks, see <see cref="HtmlLabelText"/>). Cells draw the markup;
    /// measuring and copying see the text without its tags.
    /// </summary>
    public class RepositoryItemInTableHtmlLabel : RepositoryItemTextEdit
    {
        /// <summary>Creates read-only label settings.</summary>
        public RepositoryItemInTableHtmlLabel()
        {
            ReadOnly = true;
        }

        /// <inheritdoc/>
        public override BaseEditPainter CreatePainter()
        {
            return new InTableHtmlLabelPainter();
        }

        /// <inheritdoc/>
        protected override string GetDisplayText(object editValue)
        {
            return HtmlLabelText.StripTags(base.GetDisplayText(editValue));
        }
    }
}
