// Stands in for the DevExpress grid: what a banded grid view shows.
using System;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>What a banded view shows: the grid view's options and the band headers.</summary>
    public class BandedGridOptionsView : Grid.GridOptionsView
    {
        /// <summary>Whether the band headers show.</summary>
        public bool ShowBands { get; set; } = true;

        /// <summary>The least number of band rows the band panel shows, even when the bands are not nested that deep.</summary>
        public int MinBandPanelRowCount { get; set; }

        /// <summary>Whether row headers get custom buttons.</summary>
        public bool ShowRowHeaderCustomButtons { get; set; }

        /// <summary>Whether header captions may carry HTML tags.</summary>
        public bool AllowHtmlDrawHeaders { get; set; }

        /// <summary>Whether automatic row heights are measured the quick way.</summary>
        public bool SlimRowAutoHeight { get; set; }

        /// <summary>Whether automatic row heights are measured the quick way.</summary>
        public bool UseSlimRowAutoHeight => SlimRowAutoHeight;

        /// <summary>Raised when an option batch ends.</summary>
        internal event EventHandler Changed;

        /// <summary>Starts a batch of option changes.</summary>
        public void BeginUpdate()
        {
        }

        /// <summary>Ends a batch of option changes and lays the view out again.</summary>
        public void EndUpdate()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
