// Stand-in for Coversant.SoapBox.Core.IQ.Private.PrivateStorageRequest (Coversant.SoapBox): stores
// packages of text on the server for the user (XEP-0049 private XML storage).

using System.Collections.Generic;
using System.Xml;

namespace Coversant.SoapBox.Core.IQ.Private
{
    /// <summary>
    /// A private storage set.
    /// </summary>
    public sealed class PrivateStorageRequest : IQSetPacket
    {
        private readonly List<string[]> _packages = new List<string[]>();

        public PrivateStorageRequest()
            : base(PrivateGetRequest.PRIVATE_NAMESPACE, "query")
        {
        }

        /// <summary>
        /// Adds a package: the element <paramref name="packageName"/> in <paramref name="packageNamespace"/>
        /// holding <paramref name="text"/>.
        /// </summary>
        public void AddPackage(string packageName, string packageNamespace, string text)
        {
            _packages.Add(new[] { packageName, packageNamespace, text });
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            XmlElement query = PayloadOf(properties);
            foreach (string[] package in _packages)
                query.AppendChild(query.OwnerDocument.CreateElement(package[0], package[1])).InnerText = package[2] ?? string.Empty;
        }
    }
}
