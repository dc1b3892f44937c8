// Stands in for the DevExpress library: a popup menu of check items.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    /// <summary>Owns the menus of a control.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        /// <summary>Creates a manager in a container.</summary>
        public BarManager(IContainer container)
        {
            container?.Add(this);
        }

        /// <summary>The control the menus belong to.</summary>
        public System.Windows.Forms.Control Form { get; set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>A popup menu.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        /// <summary>Creates a menu in a container.</summary>
        public PopupMenu(IContainer container)
        {
            container?.Add(this);
        }

        /// <summary>The menu's items.</summary>
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        /// <summary>The manager of the menu.</summary>
        public BarManager Manager { get; set; }

        /// <summary>The menu's name.</summary>
        public string Name { get; set; }

        /// <summary>Shows the menu at a screen point.</summary>
        public void ShowPopup(Point screenPoint)
        {
            throw new NotImplementedException();
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>The items of a menu, each with whether a separator comes before it.</summary>
    public class BarItemLinkCollection
    {
        internal System.Collections.Generic.List<Tuple<BarItem, bool>> Links { get; } = new System.Collections.Generic.List<Tuple<BarItem, bool>>();

        /// <summary>Adds an item, with a separator before it when <paramref name="beginGroup"/> is set.</summary>
        public void Add(BarItem item, bool beginGroup)
        {
            Links.Add(Tuple.Create(item, beginGroup));
        }

        /// <summary>Removes every item.</summary>
        public void Clear()
        {
            Links.Clear();
        }
    }

    /// <summary>An item of a menu.</summary>
    public class BarItem
    {
        /// <summary>Raised when the item is clicked.</summary>
        public event ItemClickEventHandler ItemClick;

        /// <summary>The item's id.</summary>
        public int Id { get; set; }

        /// <summary>The item's text.</summary>
        public string Caption { get; set; }

        /// <summary>Whether the item can be clicked.</summary>
        public bool Enabled { get; set; } = true;

        internal void OnItemClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }
    }

    /// <summary>A menu item with a check mark.</summary>
    public class BarCheckItem : BarItem
    {
        /// <summary>Whether the item is checked.</summary>
        public bool Checked { get; set; }

        /// <summary>The group of items the item belongs to.</summary>
        public int GroupIndex { get; set; }
    }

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

namespace DevExpress.XtraTab
{
    /// <summary>Holds the namespace the code imports.</summary>
    internal static class NamespaceHolder
    {
    }
}
