/*
 * Contract for drawing a colored, aligned mark-it shape into given bounds, mapping shape indices,
 * and detecting the none shape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Market.UI.StudyEngineUtility
{
	public interface IMarkItShapeDrawer : IDisposable
	{
		void Draw(Graphics g, int shapeIndex, Color shapeColor, Rectangle shapeBounds, HorizontalAlignment alignment);
		int GetMarkItShape(int shapeIndex);
		bool IsMarkItShapeNone(int shapeIndex);
	}
}
