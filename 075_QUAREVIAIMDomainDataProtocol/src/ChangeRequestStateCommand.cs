/*
 * An IQ set packet that carries a client request and the name of the state it should move to.
 * GetProperties writes both into the query element and SetProperties reads them back, so a packet
 * made by the three-argument constructor keeps both values when it is sent and parsed again.
 */
using System.Xml;

using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    /// <summary>
    /// Tells the interceptor to move a client request to another state (a <see cref="RequestState"/> name).
    /// </summary>
    [AsynchronousPacket(typeof(GenericIQSetPacket))]
    public sealed class ChangeRequestStateCommand : IQSetPacket
    {
        /// <summary>
        /// The type's full name is both the IQ type id and the namespace of the query and its
        /// children, so the sender and the receiver must use this same type.
        /// </summary>
        private static readonly string _iqTypeId = typeof(ChangeRequestStateCommand).ToString();
        private const string QUERY = "query";
        private const string REQUEST = "Request";
        private const string NEW_STATE = "NewState";

        private ClientRequest _request;
        private string _newState;

        public ChangeRequestStateCommand() : base(_iqTypeId, QUERY) { }

        /// <param name="to">The interceptor's address.</param>
        /// <param name="request">The request whose state changes.</param>
        /// <param name="newState">The name of the new state.</param>
        public ChangeRequestStateCommand(string to, ClientRequest request, string newState)
            : base(_iqTypeId, QUERY, new JabberID(to))
        {
            _request = request;
            _newState = newState;
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            XmlElement query = properties["iq"][QUERY, _iqTypeId];
            // A null request is written as empty text, which SetProperties turns back into null.
            XMLNodeUtilities.SetElementText(query, REQUEST, MessageUtility.Serialize(_request), _iqTypeId);
            XMLNodeUtilities.SetElementText(query, NEW_STATE, _newState, _iqTypeId);
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            XmlElement query = properties["iq"][QUERY, _iqTypeId];
            // A missing query or child element leaves its field null instead of throwing.
            XmlElement request = query != null ? query[REQUEST, _iqTypeId] : null;
            XmlElement newState = query != null ? query[NEW_STATE, _iqTypeId] : null;
            // A value that deserializes to a type other than ClientRequest also becomes null,
            // because of the as cast.
            _request = request != null ? MessageUtility.Deserialize(request.InnerText) as ClientRequest : null;
            _newState = newState != null ? newState.InnerText : null;
        }
    }
}
