using System.Drawing;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Aggregation
{
	/// <summary>
	/// Aggregation model parameters - COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("A7672490-A1F2-4CD3-928C-920253452710")]
	public interface IAggregationModelParameters : IModelParameters
	{
		/// <summary>
		/// Symbol name.
		/// </summary>
		new string SymbolName { [return: MarshalAs(UnmanagedType.BStr)] get; }
		/// <summary>
		/// Symbol color.
		/// </summary>
		new Color SymbolColor { get; }
		/// <summary>
		/// Buy parameters.
		/// </summary>
		IAggregationModelSideParameters BuyParameters { get; }
		/// <summary>
		/// Sell parameters.
		/// </summary>
		IAggregationModelSideParameters SellParameters { get; }
		/// <summary>
		/// Separate settings for buys and sells.
		/// </summary>
		bool SeparateSettingsForBuysAndSells { [return: MarshalAs(UnmanagedType.VariantBool)] get; }
	}
}
