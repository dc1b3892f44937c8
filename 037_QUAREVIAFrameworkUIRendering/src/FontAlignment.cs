/*
 * Alignment of text along one axis, used for both horizontal and vertical placement.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
	public enum FontAlignment
	{
		Near,
		Center,
		Far
	}
}
