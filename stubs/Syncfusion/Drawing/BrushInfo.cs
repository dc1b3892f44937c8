// Stand-in for Syncfusion.Drawing.BrushInfo (Syncfusion.Grid.Windows): the fill of a grid cell,
// here a solid colour.

using System.Drawing;

namespace Syncfusion.Drawing
{
    /// <summary>
    /// A solid fill.
    /// </summary>
    public sealed class BrushInfo
    {
        public BrushInfo(Color color)
        {
            BackColor = color;
        }

        internal Color BackColor { get; private set; }
    }
}
