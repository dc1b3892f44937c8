// Stands in for the DevExpress grid: data of the event raised before a view shows a context menu.
using System;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>A context menu is about to show; a handler may change its items or forbid it.</summary>
    public class PopupMenuShowingEventArgs : EventArgs
    {
        /// <summary>Creates the data for a menu.</summary>
        public PopupMenuShowingEventArgs(GridMenuType menuType, DXPopupMenu menu, GridHitInfo hitInfo)
        {
            MenuType = menuType;
            Menu = menu;
            HitInfo = hitInfo;
        }

        /// <summary>What the menu is for.</summary>
        public GridMenuType MenuType { get; }

        /// <summary>The menu; null when the view has none for the place.</summary>
        public DXPopupMenu Menu { get; set; }

        /// <summary>Where the mouse was.</summary>
        public GridHitInfo HitInfo { get; }

        /// <summary>Whether the menu shows.</summary>
        public bool Allow { get; set; } = true;
    }

    /// <summary>Handles a context menu request.</summary>
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
}
