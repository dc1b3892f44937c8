// Stands in for the DevExpress grid: the appearances of the parts of a banded grid view.
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>The appearances of a banded view: the grid view's and the band panel's.</summary>
    public class BandedViewAppearances : Grid.GridViewAppearances
    {
        /// <summary>The band headers.</summary>
        public AppearanceObject BandPanel { get; } = new AppearanceObject();

        /// <inheritdoc />
        internal override AppearanceObject[] All
        {
            get
            {
                AppearanceObject[] all = base.All;
                var result = new AppearanceObject[all.Length + 1];
                all.CopyTo(result, 0);
                result[all.Length] = BandPanel;
                return result;
            }
        }
    }
}
