/*
 * A renderable document that reports invalidation, states its minimum size, takes its render area
 * and exposes a measure instrument.
 */
using System;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Rendering
{
    public interface IRenderableDocument : IRenderable
    {
		event EventHandler<DocumentInvalidatedEventArgs> Invalidated;
		Size DocumentMinSize { get; }
		void SetDocumentRenderSize(Rectangle rect);
        IRenderMeasureInstrument MeasureInstrument { get; }
    }
}
