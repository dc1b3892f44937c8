// Stand-in for Coversant.SoapBox.Base.XMLNodeUtilities (Coversant.SoapBox): writes the text of a
// child element, creating the child when it is not there yet.

using System.Xml;

namespace Coversant.SoapBox.Base
{
    /// <summary>
    /// Helpers for the XML of packets.
    /// </summary>
    public static class XMLNodeUtilities
    {
        /// <summary>
        /// Sets the text of the first child of <paramref name="parent"/> named <paramref name="name"/>;
        /// a missing child is created in the parent's namespace.
        /// </summary>
        public static void SetElementText(XmlElement parent, string name, string text)
        {
            XmlElement child = parent[name] ?? appendChild(parent, name, parent.NamespaceURI);
            child.InnerText = text ?? string.Empty;
        }

        /// <summary>
        /// Sets the text of the child of <paramref name="parent"/> named <paramref name="name"/> in
        /// the namespace <paramref name="namespaceURI"/>, creating it when missing.
        /// </summary>
        public static void SetElementText(XmlElement parent, string name, string text, string namespaceURI)
        {
            XmlElement child = parent[name, namespaceURI] ?? appendChild(parent, name, namespaceURI);
            child.InnerText = text ?? string.Empty;
        }

        private static XmlElement appendChild(XmlElement parent, string name, string namespaceURI)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name, namespaceURI));
        }
    }
}
