/*
 * COM-visible button flags that combine bitwise; Days | Months gives 0x03.
 */
using System;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
	[Flags]
    [System.Runtime.InteropServices.ComVisible(true)]
	public enum ButtonsState
	{
		None = 0x00,
		Days = 0x01,
		Months = 0x02,
		Years = 0x04
	}
}
