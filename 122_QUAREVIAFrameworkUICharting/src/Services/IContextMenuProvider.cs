/*
 * Shows context menu items at a location, given a render properties provider.
 */
using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	public interface IContextMenuProvider
	{
		void Show(System.Drawing.Point location, ContextMenuItem[] menuItems, IRenderPropertiesProvider properties);
	}
}
