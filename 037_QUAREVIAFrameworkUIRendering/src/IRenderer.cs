/*
 * A renderer draws on a target between BeginRender and EndRender through RenderInterface and
 * creates its own layers. It exposes SyncRoot as an object to lock on.
 */
using System.Drawing;

namespace QUAREVIA.Framework.UI.Rendering
{
	public interface IRenderer
	{
		object SyncRoot { get; }
		IRender RenderInterface { get; }
		RendererType RendererType { get; }
		string LayerType { get; set; }
		bool IsTargetTypeSupported(RenderTargetType targetType);
		void BeginRender(object renderTarget, IRenderMeasureInstrument measureInstrument);
		void EndRender();
		ILayer CreateSpecificLayer(string layerID, ZOrderLevel level, Size extents);
	}
}
