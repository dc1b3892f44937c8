/*
 * IQ get packet that carries a broadcast message id and a read flag, which are set by the
 * constructors or filled in by SetProperties when an incoming packet is parsed. GetProperties
 * writes both values as text children of the iq's query element, in a namespace equal to the
 * class's full type name, and SetProperties reads them back from the same names and namespace. A
 * field whose element is absent keeps its current value rather than being reset. The round trip
 * relies on the text from Guid.ToString and bool.ToString being accepted by the Guid constructor
 * and Boolean.Parse.
 */
using System;
using System.Xml;

using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;
using Coversant.SoapBox.Base;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [AsynchronousPacket(typeof(GenericIQGetPacket))]
    public sealed class RomBroadcastMessageReadStatusUpdate : IQGetPacket
    {
        #region Fields

        /// <summary>
        /// The full type name serves as both the IQ type id and the child-element namespace, so
        /// sender and receiver must agree on it.
        /// </summary>
        private static readonly string _iqTypeId = typeof(RomBroadcastMessageReadStatusUpdate).ToString();
        private Guid _broadcastMessageId;
        private bool _readStatus;
        #endregion

        #region Constructors

        public RomBroadcastMessageReadStatusUpdate() : base(_iqTypeId) { }

        /// <summary>
        /// Parses the string into a JabberID and assigns To afterwards, whereas the JabberID
        /// overload hands the address to the base constructor.
        /// </summary>
        public RomBroadcastMessageReadStatusUpdate(string to, Guid broadcastMessageId, bool readStatus) : base(_iqTypeId)
        {
            base.To = new JabberID(to);
            _broadcastMessageId = broadcastMessageId;
            _readStatus = readStatus;
        }

        public RomBroadcastMessageReadStatusUpdate(JabberID to, Guid broadcastMessageId, bool readStatus) : base(_iqTypeId, to)
        {
            _broadcastMessageId = broadcastMessageId;
            _readStatus = readStatus;
        }

        #endregion

        #region Properties

        public Guid BroadcastMessageId
        {
            get { return _broadcastMessageId; }
        }

        public bool ReadStatus
        {
            get { return _readStatus; }
        }

        #endregion

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);

            // Assumes the base call has already created an iq element with a query child; if
            // either is missing, the indexer yields null and the next call fails.
            XmlElement packet = properties["iq"]["query"];

            XMLNodeUtilities.SetElementText(packet, "BroadcastMessageId", BroadcastMessageId.ToString(), _iqTypeId);
            // bool.ToString gives "True" or "False", which Boolean.Parse accepts without regard to
            // case.
            XMLNodeUtilities.SetElementText(packet, "ReadStatus", ReadStatus.ToString(), _iqTypeId);
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);

            XmlElement packet = properties["iq"]["query"];

            XmlElement messageId = packet["BroadcastMessageId", _iqTypeId];
            if (messageId != null)
            {
                // A malformed id makes the Guid constructor throw FormatException, which leaves
                // the packet partly parsed.
                _broadcastMessageId = new Guid(messageId.InnerText);
            }

            XmlElement readStatus = packet["ReadStatus", _iqTypeId];
            if (readStatus != null)
            {
                // Any text other than true or false, in any case, makes Boolean.Parse throw
                // FormatException.
                _readStatus = Boolean.Parse(readStatus.InnerText);
            }
        }
    }
}
