// Contract between the host and the option window wrapper. The contract assembly of this part was not
// shipped; these interfaces are written from the calls the wrapper makes and takes.
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract
{
	/// <summary>
	/// Implemented by the option window; the host tells it that the pricing context (model, day step) changed.
	/// </summary>
	[ComVisible(true)]
	[Guid("444B5BD9-4799-4F42-A93B-5CF543C3A0F7")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOptionPricingContextHolderConsumerAx
	{
		void ContextChanged();
	}
}
