using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Computes the <see cref="FontMetrics"/> of a font once and hands out the same instance for
    /// equal fonts afterwards.
    /// </summary>
    public static class FontMetricsCache
    {
        private static readonly Dictionary<Font, FontMetrics> _metrics = new Dictionary<Font, FontMetrics>();
        private static readonly object _lock = new object();

        /// <summary>
        /// Returns the metrics of <paramref name="font"/>.
        /// </summary>
        public static FontMetrics GetMetrics(Font font)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(font, "font");
            lock (_lock)
            {
                FontMetrics metrics;
                if (!_metrics.TryGetValue(font, out metrics))
                {
                    metrics = new FontMetrics(font);
                    // The cache keeps its own copy, so a caller disposing its font does not affect it.
                    _metrics.Add((Font)font.Clone(), metrics);
                }
                return metrics;
            }
        }
    }
}
