using QUAREVIA.Framework.UI.Charting.Layout;

namespace QUAREVIA.Framework.UI.Charting
{
    /// <summary>
    /// Base implementation of a chart area container.
    /// </summary>
    public class ChartAreaContainer : ChartElement
    {
        /// <summary>
        /// Creates and returns layout engine for this container.
        /// </summary>
        /// <returns>
        /// The default null layout, which performs no layout.
        /// </returns>
        protected override LayoutEngine CreateLayoutEngine()
        {
            // Children are not moved by this container; their extents must be set elsewhere.
            return NullLayout.Default;
        }
    }
}
