using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories
{
    /// <summary>Makes <see cref="ButtonStripCell"/>s with one button per image.</summary>
    public class ButtonStripCellFactory : ICellFactory
    {
        private readonly ImageList _images;
        private readonly ImageList _indeterminateImages;

        /// <summary>Makes strips of <paramref name="images"/>.</summary>
        public ButtonStripCellFactory(ImageList images)
            : this(images, null)
        {
        }

        /// <summary>Makes strips of <paramref name="images"/> that show <paramref name="indeterminateImages"/> while no button is toggled.</summary>
        public ButtonStripCellFactory(ImageList images, ImageList indeterminateImages)
        {
            _images = images.EnsureArgumentNotNull(nameof(images));
            _indeterminateImages = indeterminateImages;
        }

        /// <inheritdoc />
        public Cell CreateCell(int columnIndex)
        {
            return new ButtonStripCell(_images, _indeterminateImages);
        }
    }
}
