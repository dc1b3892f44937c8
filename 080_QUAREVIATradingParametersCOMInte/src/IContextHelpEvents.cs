using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Context help events COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("12E8DA7C-11F1-41AD-A3D7-E4B95F07005F")]
	public interface IContextHelpEvents
	{
		/// <summary>
		/// Occurs when context help is requested.
		/// </summary>
		void ContextHelpRequested(IntPtr helpId);
	}
}
