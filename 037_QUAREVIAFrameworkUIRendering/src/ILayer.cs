/*
 * A named batch-graphics layer at a z-order level, with a rendering priority and a Tag.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
	public interface ILayer : IBatchGraphics
	{
		object Tag { get; set; }
        RenderingPriority RenderingPriority { get; set; }		
		string ID { get; }
		ZOrderLevel Level { get; }
	}
}
