// Contract between the host and the option window wrapper. The contract assembly of this part was not
// shipped; these interfaces are written from the calls the wrapper makes and takes.
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract.OptionPricingContextHolderManager
{
	/// <summary>
	/// One pricing context holder of a group; OptionType is 1 for a call and 0 for a put.
	/// </summary>
	[ComVisible(true)]
	[Guid("9A6C7B43-F0CF-4264-BB50-9103EDAB18E2")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOptionPricingContextHolderIdDataAx
	{
		Guid Id { get; }
		int YearCode { get; }
		string MonthCode { get; }
		int OptionType { get; }
	}
}
