// Stands in for the DevExpress grid: data of an event that lets a handler draw part of a view.
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Lets a handler draw part of a view; setting <see cref="Handled"/> stops the view's own drawing.</summary>
    public class CustomDrawEventArgs : EventArgs
    {
        /// <summary>Creates the data for an area.</summary>
        public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance)
        {
            Cache = cache;
            Bounds = bounds;
            Appearance = appearance;
        }

        /// <summary>The cache of the paint pass.</summary>
        public GraphicsCache Cache { get; }

        /// <summary>The Graphics painted on.</summary>
        public Graphics Graphics => Cache.Graphics;

        /// <summary>The area.</summary>
        public Rectangle Bounds { get; }

        /// <summary>The appearance the view would draw with.</summary>
        public AppearanceObject Appearance { get; }

        /// <summary>Whether the handler drew the area.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>Handles a custom draw request.</summary>
    public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);
}
