// Contract between the host and the option window wrapper. The contract assembly of this part was not
// shipped; these interfaces are written from the calls the wrapper makes and takes.
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract
{
	/// <summary>
	/// The option window as the host sees it: the host hands it its callback and the pricing context objects.
	/// </summary>
	[ComVisible(true)]
	[Guid("C8754639-3341-48C9-9199-D95C0BE7252B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOptionWindowAx
	{
		void SetCallback(IOptionWindowAxCallback optionWindowAxCallback);
		void ResetCallback();
		void SetOptionPricingContextHolderManager(OptionPricingContextHolderManager.IOptionPricingContextHolderManagerAx optionPricingContextHolderManagerAx);
		void SetOptionPricingContextHolder(IOptionPricingContextHolderAx optionPricingContextHolderAx);
		Guid PreferenceInstanceId { get; }
	}
}
