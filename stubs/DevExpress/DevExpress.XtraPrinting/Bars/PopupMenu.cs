// Stands in for the DevExpress library: a popup menu, shown as a Windows Forms context menu.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    /// <summary>A popup menu of items; it shows as a <see cref="ContextMenuStrip"/> built from its item links.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private ContextMenuStrip _menu;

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

        /// <summary>Shows the menu at a screen point; a click on an item raises its ItemClick.</summary>
        public void ShowPopup(Point screenPoint)
        {
            disposeMenu();
            _menu = new ContextMenuStrip();
            Control owner = Manager?.Form;
            if (owner != null)
                _menu.Font = owner.Font;
            foreach (BarItemLink link in ItemLinks)
            {
                if (link.BeginGroup && _menu.Items.Count > 0)
                    _menu.Items.Add(new ToolStripSeparator());
                _menu.Items.Add(createMenuItem(link.Item));
            }
            if (_menu.Items.Count > 0)
                _menu.Show(screenPoint);
        }

        /// <summary>Releases the menu shown.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                disposeMenu();
            base.Dispose(disposing);
        }

        private static ToolStripMenuItem createMenuItem(BarItem item)
        {
            var menuItem = new ToolStripMenuItem(item.Caption) { Enabled = item.Enabled };
            if (item is BarCheckItem checkItem)
                menuItem.Checked = checkItem.Checked;
            menuItem.Click += (sender, e) => item.OnItemClick();
            return menuItem;
        }

        private void disposeMenu()
        {
            if (_menu == null)
                return;
            ContextMenuStrip menu = _menu;
            _menu = null;
            if (menu.Visible)
                menu.Close();
            menu.Dispose();
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
