/*
 * Picks a renderer type and a renderer for each target type, and creates canvases, batch graphics
 * and named measure instruments.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
	public interface IRenderManager
	{
		bool IsRendererTypeAvailable(RendererType rendererType);
		RendererType GetRendererType(RenderTargetType renderTargetType);
		IRenderer GetRenderer(RenderTargetType renderTargetType);
		ICanvas CreateCanvas(IRenderer renderer);
		IBatchGraphics CreateBatchGraphics();
        IRenderMeasureInstrument CreateRenderMeasureInstrument(string name);
	}
}
