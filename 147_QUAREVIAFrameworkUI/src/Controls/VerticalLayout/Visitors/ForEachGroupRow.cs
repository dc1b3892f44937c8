using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors
{
    /// <summary>Visitor that calls an action for every group row (super group rows included).</summary>
    public sealed class ForEachGroupRow : RowIterationVisitor
    {
        private readonly Action<GroupRowBase> _action;

        /// <summary>Creates the visitor.</summary>
        public ForEachGroupRow(Action<GroupRowBase> action)
        {
            _action = action.EnsureArgumentNotNull(nameof(action));
        }

        /// <inheritdoc />
        public override void VisitGroupRowBase(GroupRowBase row)
        {
            _action(row);
        }
    }
}
