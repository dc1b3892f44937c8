// Contract between the host and the option window wrapper. The contract assembly of this part was not
// shipped; these interfaces are written from the calls the wrapper makes and takes.
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract.OptionPricingContextHolderManager
{
	/// <summary>
	/// The pricing context holder manager as the host sees it: the host hands it its callback and pushes what-if changes.
	/// </summary>
	[ComVisible(true)]
	[Guid("7624DA2A-3076-4A9E-B423-F4F050D6DF5F")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOptionPricingContextHolderManagerAx
	{
		void SetCallback(IOptionPricingContextHolderManagerAxCallback callback);
		void ResetCallback();
		void SetWhatIfParameters(IWhatIfParameterDataAx[] whatIfParameterDataAxCollection);
		void ResetWhatIfParameters(Guid groupId);
	}
}
