/*
 * Base for column-source tree items: it holds an id, a name and an optional parent, all fixed at
 * construction, and orders items by name.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem;

namespace QUAREVIA.Market.Service.ColumnManager.DialogModel
{
    internal abstract class ColumnSourceItemBase : DialogItemBase, IColumnSourceItem
    {
        protected ColumnSourceItemBase(Guid itemId, IColumnSourceItem parent, string name)
        {
            // An empty Guid or a null or empty name is rejected; parent is not checked, so a root
            // item can pass null.
            QUAREVIAUtils.VerifyArgument(itemId != Guid.Empty, "Provided item id is empty.");
            Parent = parent;
            Name = name.EnsureArgumentNotNullOrEmpty("name");
            ItemId = itemId;
        }

        #region IColumnSourceItem Members

        public Guid ItemId { get; private set; }
        public string? Name { get; private set; }
        public IColumnSourceItem? Parent { get; private set; }

        #endregion

        #region IComparable<IColumnSourceItem> Members

        /// <summary>
        /// Default ordering compares names with the invariant culture, and a null other sorts
        /// first; the category item overrides this.
        /// </summary>
        public virtual int CompareTo(IColumnSourceItem? other)
        {
            if (other == null)
                return 1;

            return String.Compare(Name, other.Name, StringComparison.InvariantCulture);
        }
        #endregion
    }
}
