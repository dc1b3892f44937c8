// Contract between the host and the option window wrapper. The contract assembly of this part was not
// shipped; these interfaces are written from the calls the wrapper makes and takes.
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract
{
	/// <summary>
	/// Implemented by the host: the pricing model and the days-to-expiration step that the option window prices with.
	/// </summary>
	[ComVisible(true)]
	[Guid("0FFEC80B-C3EF-4503-BB84-3A994152405B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOptionPricingContextHolderAx
	{
		string ModelName { get; }
		int DaysToExpirationIncrement { get; }
		void SetConsumer(IOptionPricingContextHolderConsumerAx consumer);
	}
}
