using System;
using System.Drawing;

namespace QUAREVIA.Framework.UI.DataSource
{
    /// <summary>
    /// Lets a handler supply the image shown in the drag window while a grid cell is dragged,
    /// and the window's look: <see cref="Opacity"/> from 0 (invisible, the drag carries on) to
    /// 1 (opaque), and a <see cref="TransparencyKey"/> colour whose pixels show through.
    /// <see cref="Image"/> holds the previous image on entry so handlers can update it in place.
    /// </summary>
    public class CustomDragCellImageEventArgs : EventArgs
    {
        public CustomDragCellImageEventArgs(Bitmap image, double opacity, Color transparencyKey)
        {
            Image = image;
            Opacity = opacity;
            TransparencyKey = transparencyKey;
        }

        /// <summary>Image of the drag window.</summary>
        public Bitmap Image { get; set; }

        /// <summary>Opacity of the drag window, 0..1.</summary>
        public double Opacity { get; set; }

        /// <summary>Colour drawn transparent in the drag window; Empty for none.</summary>
        public Color TransparencyKey { get; set; }
    }
}
