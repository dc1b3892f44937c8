// Stands in for the DevExpress layout control as far as the card layout view uses it.
using System;

namespace DevExpress.XtraLayout
{
    /// <summary>How an item's size is limited.</summary>
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

    /// <summary>The owner of a layout: it supplies the look and feel.</summary>
    public interface ILayoutControlOwner
    {
        /// <summary>The object whose look and feel the layout paints with.</summary>
        LookAndFeel.ISupportLookAndFeel GetISupportLookAndFeel();
    }

    /// <summary>An item of a layout.</summary>
    public class BaseLayoutItem
    {
        /// <summary>Moves the item as a drag controller describes.</summary>
        public void Move(LayoutItemDragController controller) { throw new NotImplementedException(); }
    }

    /// <summary>Where an item moves: beside another item, in a direction.</summary>
    public class LayoutItemDragController
    {
        public LayoutItemDragController(BaseLayoutItem dragItem, BaseLayoutItem baseItem, Utils.InsertLocation insertLocation, Utils.LayoutType layoutType)
        {
            DragItem = dragItem;
            BaseItem = baseItem;
            InsertLocation = insertLocation;
            LayoutType = layoutType;
        }

        internal BaseLayoutItem DragItem { get; }
        internal BaseLayoutItem BaseItem { get; }
        internal Utils.InsertLocation InsertLocation { get; }
        internal Utils.LayoutType LayoutType { get; }
    }
}

namespace DevExpress.XtraLayout.Utils
{
    /// <summary>Whether items go side by side or one above the other.</summary>
    public enum LayoutType { Horizontal, Vertical }

    /// <summary>Before or after the base item.</summary>
    public enum InsertLocation { Before, After }

    /// <summary>Space around a layout item.</summary>
    public struct Padding
    {
        public Padding(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Right { get; }
        public int Top { get; }
        public int Bottom { get; }
    }
}

namespace DevExpress.XtraLayout.Customization
{
    /// <summary>Holds the namespace the code imports.</summary>
    internal static class NamespaceHolder
    {
    }
}
