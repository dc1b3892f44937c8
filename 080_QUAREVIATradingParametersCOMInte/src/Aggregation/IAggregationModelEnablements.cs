/*
 * Adds aggregation-specific enablements to IModelEnablements: per-leg iceberg flags and whether
 * offsets are enabled.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Aggregation
{
	/// <summary>
	/// Aggregation model enablements COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("F024A871-E0B5-439D-9133-C37C477211DB")]
	public interface IAggregationModelEnablements : IModelEnablements
	{
		/// <summary>
		/// The array is passed by ref in and out, so the callee may fill or replace the caller's
		/// array.
		/// </summary>
		void FillIcebergEnablements(
			[In, Out] ref bool[] legsEnablements);
		bool AreOffsetsEnabled { [return: MarshalAs(UnmanagedType.VariantBool)] get; }
	};
}
