using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors
{
    /// <summary>
    /// Visitor of grid rows, passed to <see cref="RowCollection.IterateForward"/> (which walks all
    /// rows in display order) or to <see cref="RowBase.AcceptVisitor"/> (one row). Each row calls
    /// the method of its own type; by default a super group row is visited as a group row and
    /// every method does nothing else, so a visitor overrides only what it needs.
    /// </summary>
    public abstract class RowIterationVisitor
    {
        /// <summary>Visits a row of cells.</summary>
        public virtual void VisitRow(Row row)
        {
        }

        /// <summary>Visits a group row.</summary>
        public virtual void VisitGroupRowBase(GroupRowBase row)
        {
        }

        /// <summary>Visits a super group row; by default as a group row.</summary>
        public virtual void VisitSuperGroupRow(SuperGroupRow row)
        {
            VisitGroupRowBase(row);
        }
    }
}
