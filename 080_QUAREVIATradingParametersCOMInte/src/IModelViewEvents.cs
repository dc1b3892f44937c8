/*
 * Callbacks from a model view: symbol color lists going out and back in, plus per-leg volume
 * formatting, parsing and stepping.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Model view events COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("25E8ED66-BB3E-46B5-910A-2456972C231A")]
	public interface IModelViewEvents
	{
		void SymbolColorsRequested(
			out int[] fixedSymbolColors,
			out int[] customSymbolColors);

		void SymbolColorsChanged(
			int[] customSymbolColors);
		void FormatVolume(int legIndex, decimal volume, [MarshalAs(UnmanagedType.BStr)] out string result);
		/// <summary>
		/// The outcome comes back through the ref success flag, not an exception.
		/// </summary>
		void ParseVolume(int legIndex, [MarshalAs(UnmanagedType.BStr)] string volume, ref decimal result, ref bool success);
		/// <summary>
		/// The volume is passed by ref and updated in place.
		/// </summary>
		void IncrementVolume(int legIndex, int increment, ref decimal volume);
	}
}
