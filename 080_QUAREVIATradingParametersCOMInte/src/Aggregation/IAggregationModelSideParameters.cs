using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Aggregation
{
	/// <summary>
	/// Buy or sell model parameters - COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("4342EA6E-7249-43BD-90CE-7FEA209CD439")]
	public interface IAggregationModelSideParameters
	{
		/// <summary>
		/// Overfill management mode.
		/// </summary>
		AggregationOverfillManagement OverfillManagement { get; }

		/// <summary>
		/// Returns aggregation legs.
		/// </summary>
		void FillLegs([In, Out] ref AggregationLeg[] legs);
	}
}
