using System.Drawing;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids;

namespace QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids.Managers.ColorManagers
{
    /// <summary>
    /// Decides the background colour of the data rows of a <see cref="BaseGrid"/>.
    /// </summary>
    public abstract class ColorManagerBase
    {
        private readonly BaseGrid _grid;

        /// <summary>Creates the manager of <paramref name="grid"/>'s row colours.</summary>
        protected ColorManagerBase(BaseGrid grid)
        {
            _grid = grid;
        }

        /// <summary>The grid whose rows this manager colours.</summary>
        protected BaseGrid Grid
        {
            get { return _grid; }
        }

        /// <summary>
        /// The background of the data row at <paramref name="dataRowNumber"/> (0 for the first data
        /// row below the headers), given the colour <paramref name="baseColor"/> its styles give it.
        /// </summary>
        public abstract Color GetRowBackColor(int dataRowNumber, Color baseColor);
    }
}
