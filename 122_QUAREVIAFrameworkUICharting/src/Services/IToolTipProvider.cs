using System.Drawing;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Defines a ToolTip provider on top level.
	/// </summary>
	public interface IToolTipProvider
	{
		/// <summary>
		/// Shows a tool tip.
		/// </summary>
		/// <param name="position">The mouse position in the client coordinates of the Control.</param>
		/// <param name="toolTipText">A tool tip text.</param>
		void Show(Point position, string toolTipText);
	}
}
