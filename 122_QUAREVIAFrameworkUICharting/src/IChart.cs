/*
 * Exposes a chart's canvas and invalidation with document invalidation data.
 */
using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Framework.UI.Charting
{
    public interface IChart
    {
        void Invalidate(DocumentInvalidatedEventArgs invalidateData);
        ICanvas Canvas { get; }
    }
}
