using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors
{
    /// <summary>
    /// Visitor that sets the indent level of the caption of the rows it visits (the caption cell
    /// of a row of cells, the caption of a group row), one level being one line height.
    /// </summary>
    public sealed class RowIndentPlacer : RowIterationVisitor
    {
        private readonly uint _indent;

        /// <summary>Creates the visitor for the given indent level.</summary>
        public RowIndentPlacer(uint indent)
        {
            _indent = indent;
        }

        /// <inheritdoc />
        public override void VisitRow(Row row)
        {
            row.HeaderIndent = _indent;
            row.Grid?.PerformGridLayout();
        }

        /// <inheritdoc />
        public override void VisitGroupRowBase(GroupRowBase row)
        {
            row.HeaderIndent = _indent;
            row.Grid?.PerformGridLayout();
        }
    }
}
