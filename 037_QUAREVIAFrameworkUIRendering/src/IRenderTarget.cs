/*
 * A target that holds the document it renders, which can be read or replaced.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
	public interface IRenderTarget
	{
		IRenderableDocument RenderDocument { get; set; }
	}
}
