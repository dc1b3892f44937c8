using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Aggregation
{
	/// <summary>
	/// Overfill management mode.
	/// </summary>
	[ComVisible(true)]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "NOTE: COM Module.")]
	[Guid("4A7219BE-2CBA-4306-ACA8-EC9BBC596D1C")]
	public enum AggregationOverfillManagement
	{
		/// <summary>
		/// Accepting any 
		/// </summary>
		Accept = 0,
		/// <summary>
		/// Cancel 
		/// </summary>
		Avoid,
		/// <summary>
		/// Working price protection
		/// </summary>
		PreserveQueuePosition
	}
}
