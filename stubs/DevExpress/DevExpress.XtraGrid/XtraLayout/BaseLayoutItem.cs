// Stands in for the DevExpress layout control: an item of a layout.
namespace DevExpress.XtraLayout
{
    /// <summary>An item of a layout; it moves beside another item as a drag controller says.</summary>
    public abstract class BaseLayoutItem
    {
        /// <summary>Moves the item beside the controller's base item.</summary>
        public void Move(LayoutItemDragController controller)
        {
            if (controller != null)
                MoveCore(controller);
        }

        /// <summary>Moves the item within the layout that holds it.</summary>
        internal abstract void MoveCore(LayoutItemDragController controller);
    }
}
