/*
 * Contract for building cached condition images, deciding whether a shape index draws anything,
 * and pre-rendering the shapes for an index.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider
{
	public interface IConditionImageProvider
	{
		Image GetConditionImage(int shapeIndex, Size size, Color conditionColor, HorizontalAlignment alignment);
		bool NeedToDrawShape(int shapeIndex);
		void CacheConditionShapes(int shapeIndex);
	}
}
