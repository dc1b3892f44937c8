/*
 * Represents a category node in the column-source tree and orders it among its siblings. The
 * constructor rejects a null parent or category and uses the category's name as the item name.
 * CompareTo puts a category after its own parent, orders categories under different roots by
 * comparing those roots, and otherwise orders by category priority, which requires the other item
 * to be a category too.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource;

namespace QUAREVIA.Market.Service.ColumnManager.DialogModel
{
    internal sealed class CategoryColumnSourceItem : ColumnSourceItemBase
    {
        public CategoryColumnSourceItem(Guid itemId, IColumnSourceItem parent, ColumnCategory columnCategory)
            : base(itemId, parent.EnsureArgumentNotNull("parent"), columnCategory.EnsureArgumentNotNull("columnCategory").Name)
        {
            Category = columnCategory;
        }

        public ColumnCategory Category { get; private set; }

        public override int CompareTo(IColumnSourceItem other)
        {
            if (other == null)
                return 1;

            if (Parent == other)
                return 1;

            // The other item's root is the item itself when it is a root, otherwise its parent; an
            // item with neither fails the check below.
            var parent = other as RootColumnSourceItem ?? other.Parent as RootColumnSourceItem;
            QUAREVIAUtils.VerifyNotNull(parent, "Item shall have parent set.");

            int result = Parent.CompareTo(parent);
            if (result != 0)
                return result;

            var otherCategory = other as CategoryColumnSourceItem;
            QUAREVIAUtils.VerifyNotNull(otherCategory, "Item shall be of type: {0}.", typeof(CategoryColumnSourceItem));

            // E.g. priorities 10 and 20 give a negative result, so the lower priority sorts first.
            return Category.Priority.CompareTo(otherCategory.Category.Priority);
        }
    }
}
