// Stands in for the DevExpress library: an item of a grid's context menu.
using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace DevExpress.Utils.Menu
{
    /// <summary>An item of a context menu.</summary>
    public class DXMenuItem
    {
        /// <summary>Creates an item.</summary>
        public DXMenuItem(string caption = null, EventHandler click = null, object tag = null)
        {
            Caption = caption;
            Tag = tag;
            if (click != null)
                Click += click;
        }

        /// <summary>Raised when the item is chosen.</summary>
        public event EventHandler Click;

        /// <summary>The text.</summary>
        public string Caption { get; set; }

        /// <summary>What the item stands for.</summary>
        public object Tag { get; set; }

        /// <summary>Whether the item shows.</summary>
        public bool Visible { get; set; } = true;

        /// <summary>Whether a separator comes before the item.</summary>
        public bool BeginGroup { get; set; }

        /// <summary>The icon.</summary>
        public Image Image { get; set; }

        /// <summary>Raises <see cref="Click"/>.</summary>
        internal void OnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A menu item that holds other items; a whole context menu is one.</summary>
    public class DXSubMenuItem : DXMenuItem
    {
        /// <summary>Creates a sub menu.</summary>
        public DXSubMenuItem(string caption = null)
            : base(caption)
        {
        }

        /// <summary>The items.</summary>
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
    }

    /// <summary>The items of a <see cref="DXSubMenuItem"/>.</summary>
    public class DXMenuItemCollection : Collection<DXMenuItem>
    {
    }
}
