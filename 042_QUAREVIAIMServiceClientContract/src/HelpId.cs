/*
 * Numbers help topics as unsigned values starting at 1000, grouped into an IM section followed by
 * an MC section.
 */
namespace QUAREVIA.IM.Service.ClientContract
{
	public enum HelpId : uint
	{
		//
		//	IM Section
		//
		LiveChat		= 1000U,
		TheLiveChatWindow = 1001U,
		ToSendABroadcastMessageToAGroupOfPeople = 1002U,
		InitiatingAConversation		= 1003U,
		TheIMWindow					= 1004U,
		ConfiguringIM				= 1005U,
		//
		//	MC Section
		//
		ConfiguringMC				= 1006U,
		MessageCenter				= 1007U,
		ToOpenTheBroadcastInbox		= 1008U
	}
}
