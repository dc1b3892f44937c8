// Stands in for the DevExpress grid: the band headers of a laid out banded grid view.
using System.Collections.ObjectModel;
using DevExpress.XtraGrid.Drawing;

namespace DevExpress.XtraGrid.Views.BandedGrid.ViewInfo
{
    /// <summary>Band headers: the top ones of a view, or the children of a band header.</summary>
    public class GridBandInfoCollection : Collection<GridBandInfoArgs>
    {
        /// <summary>The header of a band, searched through the children, or null.</summary>
        public GridBandInfoArgs this[GridBand band] => FindBand(band);

        /// <summary>The header of a band, searched through the children, or null.</summary>
        public GridBandInfoArgs FindBand(GridBand band)
        {
            if (band == null)
                return null;
            foreach (GridBandInfoArgs info in this)
            {
                if (info.Band == band)
                    return info;
                GridBandInfoArgs child = info.Children.FindBand(band);
                if (child != null)
                    return child;
            }
            return null;
        }
    }
}
