using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Aggregation
{
	/// <summary>
	/// Pricing preference - type of working order for iceberg leg.
	/// </summary>
	[ComVisible(true)]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "NOTE: COM Module.")]
	[Guid("CD83DAAA-303E-42f9-9A50-BA7C9DA1A814")]
	public enum AggregationLegOrderType
	{
		/// <summary>
		/// Limit order
		/// </summary>
		Limit = 0,
		/// <summary>
		/// Market order
		/// </summary>
		Market
	}
}
