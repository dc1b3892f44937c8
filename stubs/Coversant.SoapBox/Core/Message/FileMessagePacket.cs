// Stand-in for Coversant.SoapBox.Core.Message.FileMessagePacket (Coversant.SoapBox): a message that
// carries a whole file, base64 in a "file" element (named as in XEP-0096). It is too big for the
// server's stream and travels over a bytestream (DirectConnectBytestreamManager).

using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Coversant.SoapBox.Core.Message
{
    /// <summary>
    /// A message with a file's content.
    /// </summary>
    public class FileMessagePacket : AbstractMessagePacket
    {
        private const string FILE_NAMESPACE = "http://jabber.org/protocol/si/profile/file-transfer";

        private byte[] _content = new byte[0];
        private string _fileName = string.Empty;

        public FileMessagePacket()
        {
        }

        internal override string StanzaType
        {
            get { return "normal"; }
        }

        /// <summary>
        /// Takes the content of the file at <paramref name="path"/>.
        /// </summary>
        public void ReadFromFile(string path)
        {
            _content = File.ReadAllBytes(path);
            _fileName = Path.GetFileName(path);
        }

        /// <summary>
        /// Writes the content to a file at <paramref name="path"/>.
        /// </summary>
        public void SaveToFile(string path)
        {
            File.WriteAllBytes(path, _content);
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            XmlElement message = FindStanza(properties, StanzaName);
            XmlElement file = message.OwnerDocument.CreateElement("file", FILE_NAMESPACE);
            file.SetAttribute("name", _fileName);
            file.SetAttribute("size", _content.Length.ToString(CultureInfo.InvariantCulture));
            file.InnerText = Convert.ToBase64String(_content);
            message.AppendChild(file);
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            XmlElement file = FindStanza(properties, StanzaName)["file", FILE_NAMESPACE];
            _fileName = file != null ? file.GetAttribute("name") : string.Empty;
            _content = file != null ? Convert.FromBase64String(file.InnerText) : new byte[0];
        }

        /// <summary>
        /// Whether a received message stanza carries a file.
        /// </summary>
        internal static bool HoldsFile(XmlElement message)
        {
            return message["file", FILE_NAMESPACE] != null;
        }
    }
}
