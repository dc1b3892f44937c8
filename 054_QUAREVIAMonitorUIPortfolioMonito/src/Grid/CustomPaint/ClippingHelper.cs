/*
 * Turns a painter's clipping change into a disposable scope: SetClipping applies the clip and
 * keeps the state the painter returns, and Dispose hands that same state back to ResetClipping.
 */
using System;
using System.Drawing;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint
{
    public sealed class ClippingHelper : IDisposable
    {
        private object _state;
        private GridPainterBase _painter;

        private ClippingHelper()
        {
        }

        public static IDisposable SetClipping(GridPainterBase painter, Rectangle clipRect)
        {
            if (painter == null || clipRect.IsEmpty)
                return null;

            object state = painter.SetClipping(clipRect);
            // With no state there is nothing to restore, so callers get null, which a using
            // statement simply skips.
            if (state == null)
                return null;
            
            return new ClippingHelper
                       {
                           _painter = painter,
                           _state = state
                       };
        }

        void IDisposable.Dispose()
        {
            _painter.ResetClipping(_state);
        }
    }
}
