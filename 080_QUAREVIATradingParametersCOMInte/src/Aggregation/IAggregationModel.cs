/*
 * Aggregation model contract built on IModel; it redeclares IModel's members with new, and
 * GetParameters still returns the base IModelParameters type.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Aggregation
{
	/// <summary>
	/// Aggregation model COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("44ABCEA7-6EB8-4994-A68E-1B3639471599")]
	public interface IAggregationModel : IModel
	{
		new Color SymbolColor { get; set; }
		new IModelParameters GetParameters();
	}
}
