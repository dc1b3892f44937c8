using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// Asks for the captions of a band header before it is drawn. <see cref="Captions"/> holds the
    /// default caption and its bounds; a handler that replaces them sets <see cref="Handled"/>, and
    /// each caption is then drawn in its own bounds.
    /// </summary>
    public class CustomCaptionRequestEventArgs : EventArgs
    {
        /// <summary>Creates the request for <paramref name="band"/>, drawn with <paramref name="cache"/> in <paramref name="appearance"/>.</summary>
        public CustomCaptionRequestEventArgs(GridBand band, GraphicsCache cache, AppearanceObject appearance, string caption, Rectangle captionBounds)
        {
            Band = band;
            GraphicsCache = cache;
            Appearance = appearance;
            Captions = new List<KeyValuePair<string, Rectangle>> { new KeyValuePair<string, Rectangle>(caption, captionBounds) };
        }

        /// <summary>The band whose header is drawn.</summary>
        public GridBand Band { get; }

        /// <summary>The graphics the header is drawn on.</summary>
        public GraphicsCache GraphicsCache { get; }

        /// <summary>The colours and font of the header.</summary>
        public AppearanceObject Appearance { get; }

        /// <summary>The captions to draw, each with its bounds.</summary>
        public List<KeyValuePair<string, Rectangle>> Captions { get; }

        /// <summary>Whether a handler has set the captions.</summary>
        public bool Handled { get; set; }
    }
}
