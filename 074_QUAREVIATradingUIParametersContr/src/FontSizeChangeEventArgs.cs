/*
 * Event data carrying one FontSize, set by the constructor and readonly afterwards.
 */
using System;

namespace QUAREVIA.Trading.UI.ParametersContract
{
	public class FontSizeChangeEventArgs : EventArgs
	{
		public readonly FontSize FontSize;

		public FontSizeChangeEventArgs(FontSize fontSize)
		{
			this.FontSize = fontSize;
		}
	}
}
