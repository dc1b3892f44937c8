using System.Drawing;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids;

namespace QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids.Managers.ColorManagers
{
    /// <summary>
    /// Colours the data rows in bands of three: three rows in the colour their styles give them, then
    /// three in a slightly darker shade of it, and so on, so the eye can follow a row across a wide
    /// list.
    /// </summary>
    public class ThreeRowsColorManager : ColorManagerBase
    {
        private const int ROWS_PER_BAND = 3;
        private const float DARK_BAND_SHADE = 0.06f;

        /// <summary>Creates the manager of <paramref name="grid"/>'s row colours.</summary>
        public ThreeRowsColorManager(BaseGrid grid)
            : base(grid)
        {
        }

        /// <inheritdoc/>
        public override Color GetRowBackColor(int dataRowNumber, Color baseColor)
        {
            Color light = baseColor;
            if ((dataRowNumber / ROWS_PER_BAND) % 2 == 0)
            {
                return light;
            }
            return Color.FromArgb(light.A,
                                  (int)(light.R * (1 - DARK_BAND_SHADE)),
                                  (int)(light.G * (1 - DARK_BAND_SHADE)),
                                  (int)(light.B * (1 - DARK_BAND_SHADE)));
        }
    }
}
