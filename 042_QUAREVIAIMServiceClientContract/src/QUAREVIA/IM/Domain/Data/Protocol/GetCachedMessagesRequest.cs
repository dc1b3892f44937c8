using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;
using Coversant.SoapBox.Base;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
	/// <summary>
	/// Asks the server's interceptor for the messages it keeps for the user because they were sent
	/// while the user was away. The messages come back as ordinary message packets; each is then
	/// taken off the cache with a <see cref="RemoveMessageFromCacheRequest"/>.
	/// </summary>
	[AsynchronousPacket(typeof(GenericIQGetPacket))]
	public sealed class GetCachedMessagesRequest : IQGetPacket
	{
		/// <summary>
		/// The type name is the IQ namespace, as for the other packets of the protocol.
		/// </summary>
		private static readonly string _iqTypeId = typeof(GetCachedMessagesRequest).ToString();

		public GetCachedMessagesRequest() : base(_iqTypeId) { }

		/// <param name="from">The user whose cached messages are asked for.</param>
		/// <param name="to">The interceptor.</param>
		public GetCachedMessagesRequest(JabberID from, JabberID to) : base(_iqTypeId, to)
		{
			base.From = from;
		}
	}
}
