/*
 * IQ get packet with no payload of its own, so the request is carried entirely by its type id and
 * recipient. Neither this class nor its constructors add child elements, and the string
 * constructor parses the address into a JabberID before setting To.
 */
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;
using Coversant.SoapBox.Base;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [AsynchronousPacket(typeof(GenericIQGetPacket))]
    public sealed class RomBroadcastMessageRequestForNotRead : IQGetPacket
    {
        #region Fields

        private static readonly string _iqTypeId = typeof(RomBroadcastMessageRequestForNotRead).ToString();

        #endregion

        #region Constructors

        public RomBroadcastMessageRequestForNotRead() : base(_iqTypeId) { }

        public RomBroadcastMessageRequestForNotRead(string to) : base(_iqTypeId)
        {
            base.To = new JabberID(to);
        }

        public RomBroadcastMessageRequestForNotRead(JabberID to) : base(_iqTypeId, to) { }

        #endregion
    }
}
