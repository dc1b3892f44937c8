/*
 * Linked-list node for a toast that the location code moves and sizes.
 */
using System.Drawing;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	public interface IMovingWindow
	{
		IMovingWindow Previous { get; set; }
		IMovingWindow Next { get; set; }

		void MoveTo(Point p);
		Point Coordinates { get; set; }
		Size Size { get; set; }
	}
}
