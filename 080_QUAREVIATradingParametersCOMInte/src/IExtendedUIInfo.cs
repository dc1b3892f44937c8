using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Provides additional information or control over T1 UI.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("E58A0EB0-C80A-45F4-9310-F5785CB11FD3")]
	public interface IExtendedUIInfo
	{
		/// <summary>
		/// Use this method to override symbol tooltip that is displayed by some systems as parameters window header.
		/// </summary>
		void SetSymbolTooltip([MarshalAs(UnmanagedType.BStr)]string customSymbolTooltip);
	}
}
