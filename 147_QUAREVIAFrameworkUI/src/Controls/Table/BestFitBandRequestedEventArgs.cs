using System;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace QUAREVIA.Framework.UI.Controls.Table
{
    /// <summary>
    /// Tells that the user asked a band to fit its content (a double click on its right edge). A
    /// handler that sizes the band itself sets <see cref="IsHandled"/>; otherwise the table fits the
    /// band's columns to their content.
    /// </summary>
    public class BestFitBandRequestedEventArgs : EventArgs
    {
        /// <summary>Creates the request for <paramref name="band"/>.</summary>
        public BestFitBandRequestedEventArgs(GridBand band)
        {
            Band = band;
        }

        /// <summary>The band to fit.</summary>
        public GridBand Band { get; }

        /// <summary>Whether a handler has fitted the band.</summary>
        public bool IsHandled { get; set; }
    }
}
