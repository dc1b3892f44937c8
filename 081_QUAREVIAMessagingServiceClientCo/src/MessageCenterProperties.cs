using System;

namespace QUAREVIA.Messaging.Service.ClientContract
{
	[Serializable]
	public struct MessageCenterProperties
	{
		/// <summary>
		/// This is a struct, so changing a copy leaves the original unchanged.
		/// </summary>
		public bool IsLiveChatEnabled;
	}
}
