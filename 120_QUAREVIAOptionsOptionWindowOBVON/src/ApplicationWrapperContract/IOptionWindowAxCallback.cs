// Contract between the host and the option window wrapper. The contract assembly of this part was not
// shipped; these interfaces are written from the calls the wrapper makes and takes.
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract
{
	/// <summary>
	/// Implemented by the host; the option window asks it to open the dialogs that the host owns.
	/// </summary>
	[ComVisible(true)]
	[Guid("5A26FC11-2D26-49F9-8025-8E2FFEAA05E4")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOptionWindowAxCallback
	{
		void OpenWhatIfDialog();
		void OpenOptionPreferencesDialog();
	}
}
