// Stands in for the DevExpress layout control: where a layout item moves.
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout
{
    /// <summary>Where an item moves: before or after a base item, beside it or below it.</summary>
    public class LayoutItemDragController
    {
        /// <summary>Creates the move of an item to a side of a base item.</summary>
        public LayoutItemDragController(BaseLayoutItem dragItem, BaseLayoutItem baseItem, InsertLocation insertLocation, LayoutType layoutType)
        {
            DragItem = dragItem;
            BaseItem = baseItem;
            InsertLocation = insertLocation;
            LayoutType = layoutType;
        }

        /// <summary>The item moved.</summary>
        internal BaseLayoutItem DragItem { get; }

        /// <summary>The item it moves beside.</summary>
        internal BaseLayoutItem BaseItem { get; }

        /// <summary>Before or after the base item.</summary>
        internal InsertLocation InsertLocation { get; }

        /// <summary>Beside the base item (horizontal) or above or below it (vertical).</summary>
        internal LayoutType LayoutType { get; }
    }
}
