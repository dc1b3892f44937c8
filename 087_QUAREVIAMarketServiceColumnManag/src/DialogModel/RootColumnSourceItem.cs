/*
 * A top-level source item with no parent, ordered against other items by an integer priority.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource;

namespace QUAREVIA.Market.Service.ColumnManager.DialogModel
{
    internal sealed class RootColumnSourceItem : ColumnSourceItemBase
    {
        private readonly int _priority;

        public RootColumnSourceItem(Guid itemId, string name, int priority)
            : base(itemId, null,  name)
        {
            _priority = priority;
        }

        public override int CompareTo(IColumnSourceItem other)
        {
            if (other == null)
                return 1;
            // A root sorts before its own children; otherwise it compares with the other item's
            // root, so priority 1 precedes anything under a priority-2 root.
            if (ReferenceEquals(this, other.Parent))
                return -1;
            RootColumnSourceItem rootColumnSourceItem = other as RootColumnSourceItem ?? other.Parent as RootColumnSourceItem;
            QUAREVIAUtils.VerifyNotNull(rootColumnSourceItem, "Item shall have parent set.");
            return _priority.CompareTo(rootColumnSourceItem._priority);
        }
    }
}
