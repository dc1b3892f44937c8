/*
 * Wraps another packet inside an IQ set request to be saved for later. The constructor captures
 * the wrapped packet's full recipient address and its XML in a DelayedPacket. GetProperties
 * serializes that object with MessageUtility into the text of a DelayedPacket child of the iq
 * element, and SetProperties deserializes it back. With the parameterless constructor,
 * DelayedPacket stays null until SetProperties runs.
 */
using System.Xml;

using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;
using Coversant.SoapBox.Base;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    /// <summary>
    /// Request to save message.
    /// </summary>
    [AsynchronousPacket(typeof(GenericIQSetPacket))]
    public sealed class SaveDelayedMessageRequest : IQSetPacket
    {
        #region Constants

        private static readonly string _namespaceAsTypeName = typeof(SaveDelayedMessageRequest).ToString();
        private const string DELAYED_PACKET = "DelayedPacket";

        #endregion Constants

        #region Fields

        private DelayedPacket _delayedPacket;

        #endregion Fields

        #region Properties

        public DelayedPacket DelayedPacket
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _delayedPacket; }
        }

        #endregion Properties

        #region Constructors

        public SaveDelayedMessageRequest()
            : base(_namespaceAsTypeName, DELAYED_PACKET)
        {
        }

        public SaveDelayedMessageRequest(JabberID to, Packet delayedPacket)
            : base(_namespaceAsTypeName, DELAYED_PACKET, to)
        {
            // Both delayedPacket and its To must be non-null, or this line throws
            // NullReferenceException.
            _delayedPacket = new DelayedPacket(delayedPacket.To.FullJabberID, delayedPacket.GetXML());
        }

        #endregion Constructors

        #region Methods

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);

            XmlElement packet = properties["iq"];

            string serializedPacket = MessageUtility.Serialize(_delayedPacket);

            // Unlike the sibling packets, this call passes no namespace, and SetProperties looks
            // up the child by name alone.
            XMLNodeUtilities.SetElementText(packet, DELAYED_PACKET, serializedPacket);
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);

            XmlElement packet = properties["iq"][DELAYED_PACKET];

            // If the element is missing, packet is null and InnerText throws; if the deserialized
            // object is not a DelayedPacket, the "as" cast stores null instead of throwing.
            _delayedPacket = MessageUtility.Deserialize(packet.InnerText) as DelayedPacket;
        }
        #endregion Methods
    }
}
