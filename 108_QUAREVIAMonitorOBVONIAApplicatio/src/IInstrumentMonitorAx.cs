using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
	/// <summary>
	/// The instrument monitor's own COM face, implemented by 060's InstrumentMonitorAx and
	/// TabbedInstrumentMonitorAx; no line calls a member of its own, so it declares none.
	/// </summary>
	[ComVisible(true)]
	[Guid("0FE5E0FA-1617-41D4-B85E-B32CACD514E0")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IInstrumentMonitorAx
	{
	}
}
