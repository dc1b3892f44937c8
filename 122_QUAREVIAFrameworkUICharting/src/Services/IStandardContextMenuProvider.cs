/*
 * Shows an array of Windows Forms tool strip items at a location.
 */
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	public interface IStandardContextMenuProvider
	{
		void Show (ToolStripItem[] menuItems, System.Drawing.Point location);
	}
}
