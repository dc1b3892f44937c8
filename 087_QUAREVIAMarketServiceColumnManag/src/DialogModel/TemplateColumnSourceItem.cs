/*
 * A source item for a saved ColumnsTemplate, placed under a required parent and named after the
 * template.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource;

namespace QUAREVIA.Market.Service.ColumnManager.DialogModel
{
    internal sealed class TemplateColumnSourceItem : ColumnSourceItemBase
    {
        public TemplateColumnSourceItem(
            System.Guid itemId,
            IColumnSourceItem parent,
            ColumnsTemplate template)
            : base(
                  itemId,
                  QUAREVIAUtils.EnsureArgumentNotNull(parent, "parent"),
                  QUAREVIAUtils.EnsureArgumentNotNull(template, "template").Name)
        {
            Template = template;
        }

        public ColumnsTemplate Template { get; private set; }

        public override int CompareTo(IColumnSourceItem other)
        {
            if (other == null)
            {
                return 1;
            }
            // A template sorts after its own parent. Against other items its parent is compared
            // with the other item's root. When the parent is a RootColumnSourceItem of equal
            // priority, that gives 0 and the base comparison decides.
            if (ReferenceEquals(Parent, other))
            {
                return 1;
            }
            var rootCategoryItem = other as RootColumnSourceItem ?? other.Parent as RootColumnSourceItem;
            QUAREVIAUtils.VerifyNotNull(rootCategoryItem, "Item shall have parent set.");
            int parentsComparison = Parent.CompareTo(rootCategoryItem);
            return parentsComparison != 0 ? parentsComparison : base.CompareTo(other);
        }
    }
}
