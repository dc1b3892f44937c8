/*
 * Rendering back ends to choose from: GDI+ or DirectX.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
	public enum RendererType
	{
		GDIPLUS,
		DIRECTX
	}
}
