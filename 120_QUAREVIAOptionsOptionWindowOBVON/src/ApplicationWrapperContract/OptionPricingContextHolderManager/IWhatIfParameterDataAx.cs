// Contract between the host and the option window wrapper. The contract assembly of this part was not
// shipped; these interfaces are written from the calls the wrapper makes and takes.
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract.OptionPricingContextHolderManager
{
	/// <summary>
	/// What-if parameters of one month and option type of a group, as the host formats them; OptionType is 1 for a call and 0 for a put.
	/// </summary>
	[ComVisible(true)]
	[Guid("6CA44445-E933-4A4F-BD53-546147F091ED")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IWhatIfParameterDataAx
	{
		Guid GroupId { get; }
		int YearCode { get; }
		string MonthCode { get; }
		int OptionType { get; }
		string FormattedUnderlyingPrice { get; }
		string FormattedVolatility { get; }
		string FormattedImpliedVolatilityShift { get; }
		string FormattedInterestRate { get; }
		string FormattedDaysToExpiration { get; }
	}
}
