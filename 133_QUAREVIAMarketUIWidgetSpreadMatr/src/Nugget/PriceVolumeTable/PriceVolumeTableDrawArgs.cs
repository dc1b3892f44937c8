/*
 * Bundles what one draw of a price/volume table needs. The graphics and style are required, while
 * the nugget may be null to mark an empty table.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget.PriceVolumeTable
{
	using System.Drawing;

	internal class PriceVolumeTableDrawArgs
	{
		public readonly Graphics Graphics;
		public readonly SpreadNugget Nugget;
		public readonly SpreadNuggetStyle NuggetStyle;

		public PriceVolumeTableDrawArgs(Graphics g, SpreadNugget nugget, SpreadNuggetStyle nuggetStyle)
		{
			Graphics = QUAREVIAUtils.EnsureArgumentNotNull(g, "g");
			NuggetStyle = QUAREVIAUtils.EnsureArgumentNotNull(nuggetStyle, "nuggetStyle");
			Nugget = nugget;
		}

		public bool IsNuggetEmpty
		{
			// True when no nugget was supplied, so callers can skip drawing that depends on the
			// nugget.
			get { return (Nugget == null); }
		}
	}
}
