// Stands in for the DevExpress library: the data of a click on a menu item.
using System;

namespace DevExpress.XtraBars
{
    /// <summary>A menu item was clicked.</summary>
    public class ItemClickEventArgs : EventArgs
    {
        /// <summary>Creates the data for an item.</summary>
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        /// <summary>The item.</summary>
        public BarItem Item { get; }
    }

    /// <summary>Handles a menu item click.</summary>
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
}
