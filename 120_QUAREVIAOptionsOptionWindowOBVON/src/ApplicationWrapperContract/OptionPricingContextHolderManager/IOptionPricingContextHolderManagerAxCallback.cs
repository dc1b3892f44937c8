// Contract between the host and the option window wrapper. The contract assembly of this part was not
// shipped; these interfaces are written from the calls the wrapper makes and takes.
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract.OptionPricingContextHolderManager
{
	/// <summary>
	/// Implemented by the host, which keeps the groups and pricing context holders of the option windows.
	/// </summary>
	[ComVisible(true)]
	[Guid("9FDB94D8-5D66-420B-8A6A-D50412BAC924")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOptionPricingContextHolderManagerAxCallback
	{
		Guid CreateGroup();
		void RemoveGroup(Guid groupId);
		void SelectGroup(Guid groupId);
		Guid CreateOptionPricingContextHolder(Guid groupId, int yearCode, string monthCode, int optionType);
		void RemoveOptionPricingContextHolder(Guid optionPricingContextHolderId);
		void SetCommodity(Guid groupId, string commodityName);
		IOptionPricingContextHolderIdDataAx[] GetOptionPricingContextHolderIdData(Guid groupId);
		IWhatIfParameterDataAx[] GetWhatIfParameters(Guid groupId);
	}
}
