// Stand-in for Coversant.SoapBox.Core.IQ.Private.PrivateGetResponse (Coversant.SoapBox): the stored
// package the server returns for a PrivateGetRequest; an empty element when nothing was stored.

using System.Xml;

namespace Coversant.SoapBox.Core.IQ.Private
{
    /// <summary>
    /// A private storage result.
    /// </summary>
    [AsynchronousPacket(typeof(IQResultResponse))]
    public sealed class PrivateGetResponse : IQResultPacket
    {
        internal PrivateGetResponse()
            : base(PrivateGetRequest.PRIVATE_NAMESPACE)
        {
        }

        /// <summary>
        /// The package element; its text is what was stored.
        /// </summary>
        public XmlElement Package { get; private set; }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            Package = null;
            foreach (XmlNode node in PayloadOf(properties).ChildNodes)
            {
                if (node is XmlElement)
                {
                    Package = (XmlElement)node;
                    break;
                }
            }
        }
    }
}
