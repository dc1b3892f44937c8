using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Value and interpretation pair (absolute/percent).
	/// </summary>
	[ComVisible(true)]
	[Guid("990CAC83-5C01-420F-B4D7-E2336AFA1E2C")]
	public struct DecimalValue
	{
		/// <summary>
		/// Read together with Interpretation: the same number means units when Absolute and a
		/// percentage when Percent.
		/// </summary>
		public decimal Value;
		public ValueInterpretation Interpretation;

		/// <summary>
		/// Constructs a new <see cref="DecimalValue"/> instance.
		/// </summary>
		public DecimalValue(decimal value, ValueInterpretation interpretation)
		{
			// Both fields are assigned because a struct constructor must set every field before
			// returning.
			Value = value;
			Interpretation = interpretation;
		}
	}
}
