using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;
using Coversant.SoapBox.Base;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
	/// <summary>
	/// Asks the server's interceptor for the messages it saved for the user with a
	/// <see cref="SaveDelayedMessageRequest"/> while the user did not take them. They come back as
	/// ordinary message packets.
	/// </summary>
	[AsynchronousPacket(typeof(GenericIQGetPacket))]
	public sealed class GetDelayedMessagesRequest : IQGetPacket
	{
		/// <summary>
		/// The type name is the IQ namespace, as for the other packets of the protocol.
		/// </summary>
		private static readonly string _iqTypeId = typeof(GetDelayedMessagesRequest).ToString();

		public GetDelayedMessagesRequest() : base(_iqTypeId) { }

		/// <param name="to">The interceptor.</param>
		/// <param name="from">The user whose delayed messages are asked for.</param>
		public GetDelayedMessagesRequest(JabberID to, JabberID from) : base(_iqTypeId, to)
		{
			base.From = from;
		}
	}
}
