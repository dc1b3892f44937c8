// Stand-in for Coversant.SoapBox.Core.IQ.vCard.vCardResponse (Coversant.SoapBox): the vCard the
// server returns for a vCardRequest.

using System.Xml;

namespace Coversant.SoapBox.Core.IQ.vCard
{
    /// <summary>
    /// A vCard result.
    /// </summary>
    [AsynchronousPacket(typeof(IQResultResponse))]
    public sealed class vCardResponse : IQResultPacket
    {
        internal vCardResponse()
            : base(vCardRequest.VCARD_NAMESPACE, "vCard", null)
        {
        }

        public VCard VCard { get; private set; }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            XmlElement nickName = PayloadOf(properties)["NICKNAME", vCardRequest.VCARD_NAMESPACE];
            VCard = new VCard(nickName != null ? nickName.InnerText : null);
        }
    }
}
