using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Value and interpretation pair (absolut/percent).
	/// </summary>
	[ComVisible(true)]
	[Guid("E8811800-A05C-4692-AF00-BCB1CEFEE42B")]
	public struct UInt32Value
	{
		/// <summary>
		/// Read together with Interpretation, as in DecimalValue but for whole numbers.
		/// </summary>
		public uint Value;
		public ValueInterpretation Interpretation;

		/// <summary>
		/// ctor
		/// </summary>
		public UInt32Value(uint value, ValueInterpretation interpretation)
		{
			// Struct constructors must assign every field before returning.
			Value = value;
			Interpretation = interpretation;
		}
	}
}
