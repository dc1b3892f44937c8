/*
 * Keeps a table of detailed DOM color values keyed by color name. DetailedDomView fills it and
 * hands it to the view's SetColorSettings. Setting the same name twice keeps the last value.
 */
using System.Collections.Generic;
using AutomationLib;

namespace QUAREVIA.Market.UI.Accessories
{
	/// <summary>
	/// Detailed DOM color settings class.
	/// </summary>
	internal sealed class DetailedDomColorSettings : ICQGDetailedDOMViewColorSettings
	{
		#region Fields ----------------------------------------------------------
		private readonly Dictionary<EDetailedDomColors, uint> _colors = new Dictionary<EDetailedDomColors, uint>();
		#endregion

		#region ICQGDetailedDOMViewColorSettings Members ------------------------
		public uint GetColor(EDetailedDomColors colorName)
		{
			uint retVal;
			if (_colors.TryGetValue(colorName, out retVal))
			{
				return retVal;
			}

			// A name that was never set reads back as 0 instead of failing, so the view can ask
			// for any color name.
			return 0;
		}

		public void SetColor(EDetailedDomColors colorName, uint color)
		{
			_colors[colorName] = color;
		}
		#endregion
	}
}
