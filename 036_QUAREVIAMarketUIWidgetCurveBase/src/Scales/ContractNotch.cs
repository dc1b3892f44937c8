using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Scales
{
    /// <summary>
    /// The cell of one contract on the horizontal contract scale: from the notch's left edge to
    /// its right edge, over the scale's height, in pixels.
    /// </summary>
    public sealed class ContractNotch
    {
        private readonly RectangleD _extents;

        internal ContractNotch(RectangleD extents)
        {
            _extents = extents;
        }

        /// <summary>
        /// The cell's area in pixels.
        /// </summary>
        public RectangleD Extents
        {
            get { return _extents; }
        }
    }
}
