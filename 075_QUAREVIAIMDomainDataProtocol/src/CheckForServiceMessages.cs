using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    /// <summary>
    /// Asks the interceptor to send the service messages it holds for the user; they come back as
    /// ordinary message packets.
    /// </summary>
    [AsynchronousPacket(typeof(GenericIQGetPacket))]
    public sealed class CheckForServiceMessages : IQGetPacket
    {
        private static readonly string _iqTypeId = typeof(CheckForServiceMessages).ToString();

        public CheckForServiceMessages() : base(_iqTypeId) { }

        /// <param name="to">The interceptor's address.</param>
        public CheckForServiceMessages(string to) : base(_iqTypeId, new JabberID(to)) { }
    }
}
