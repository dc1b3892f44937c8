// Stand-in for Coversant.SoapBox.Core.IQ.Private.PrivateGetRequest (Coversant.SoapBox): reads a
// package the user stored on the server (XEP-0049 private XML storage).

using System.Xml;

namespace Coversant.SoapBox.Core.IQ.Private
{
    /// <summary>
    /// A private storage get of one package; the answer is a PrivateGetResponse.
    /// </summary>
    public sealed class PrivateGetRequest : IQGetPacket
    {
        internal const string PRIVATE_NAMESPACE = "jabber:iq:private";

        private readonly string _packageName;
        private readonly string _packageNamespace;

        /// <param name="packageName">The element name the package is stored under.</param>
        /// <param name="packageNamespace">The namespace of that element.</param>
        public PrivateGetRequest(string packageName, string packageNamespace)
            : base(PRIVATE_NAMESPACE, typeof(PrivateGetResponse))
        {
            _packageName = packageName;
            _packageNamespace = packageNamespace;
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            XmlElement query = PayloadOf(properties);
            query.AppendChild(query.OwnerDocument.CreateElement(_packageName, _packageNamespace));
        }
    }
}
