/*
 * Marks whether the number in a DecimalValue or UInt32Value is absolute or a percentage.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Value interpretation
	/// </summary>
	[ComVisible(true)]
	[Guid("C6073B9F-FE02-4063-8811-5B0B2B1F713F")]
	public enum ValueInterpretation
	{
		Absolute = 0,

		Percent
	}
}
