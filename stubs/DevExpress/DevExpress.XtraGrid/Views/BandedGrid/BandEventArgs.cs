// Stands in for the DevExpress grid: data of an event about a band.
using System;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>Data of an event about a band.</summary>
    public class BandEventArgs : EventArgs
    {
        /// <summary>Creates the data for a band.</summary>
        public BandEventArgs(GridBand band)
        {
            Band = band;
        }

        /// <summary>The band.</summary>
        public GridBand Band { get; }
    }

    /// <summary>Handles an event about a band.</summary>
    public delegate void BandEventHandler(object sender, BandEventArgs e);
}
