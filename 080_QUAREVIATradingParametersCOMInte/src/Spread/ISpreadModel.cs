using System.Drawing;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Spread
{
	/// <summary>
	/// Spread model COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("A999FA15-F9EA-4EEE-A696-BFC6CC786CD8")]
	public interface ISpreadModel : IModel
	{
		/// <summary>
		/// Redeclared with new so the member appears in this interface's own COM vtable, as in
		/// IAggregationModel.
		/// </summary>
		new Color SymbolColor { get; set; }
		new IModelParameters GetParameters();
		
		/// <summary>
		/// Working legs (legs state).
		/// </summary>
		int[] WorkingLegs { get; set; }
	}
}
