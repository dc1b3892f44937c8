/*
 * An IQ get packet that carries one ClientRequest to be created and names CreateRequestResponse as
 * its reply type. GetProperties writes the serialized request into the query element, and
 * SetProperties reads it back into a blank instance made by CreateInstance.
 */
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
	[AsynchronousPacket(typeof(GenericIQGetPacket))]
	public sealed class CreateRequestCommand : IQGetPacket
	{
		/// <summary>
		/// Type.ToString gives the full type name, which serves as both the IQ type and the XML
		/// namespace of the payload element. Renaming or moving the class therefore changes what
		/// the receiving side must match.
		/// </summary>
		private static readonly string _iqTypeId = typeof(CreateRequestCommand).ToString();

		private ClientRequest _request;

		public CreateRequestCommand() : base(_iqTypeId, typeof(CreateRequestResponse))
		{
			_request = null;
		}

		public CreateRequestCommand(ClientRequest request) : base(_iqTypeId, typeof(CreateRequestResponse))
		{
			_request = request;
		}

        public CreateRequestCommand(string to, ClientRequest request) : base(_iqTypeId, typeof(CreateRequestResponse))
		{
			To = new JabberID(to);
			_request = request;
		}

        public CreateRequestCommand(JabberID to, ClientRequest request) : base(_iqTypeId, typeof(CreateRequestResponse))
		{
			To = to;
			_request = request;
		}

		public ClientRequest Request
		{
			get { return _request; }
			set { _request = value; }
		}

		public override Packet CreateInstance()
		{
			return new CreateRequestCommand();
		}

		public override void GetProperties(System.Xml.XmlNode properties)
		{
			base.GetProperties(properties);

			// The serialized request becomes the text of RequestToCreate under iq/query, in this
			// type's namespace.
			XMLNodeUtilities.SetElementText(properties["iq"]["query"], "RequestToCreate", MessageUtility.Serialize(_request), _iqTypeId);
		}

		public override void SetProperties(System.Xml.XmlNode properties)
		{
			base.SetProperties(properties);

			System.Xml.XmlElement requestNode = properties["iq"]["query"]["RequestToCreate", _iqTypeId];
			// If the element is missing, or its payload does not deserialize to a ClientRequest,
			// Request ends up null and any earlier value is replaced.
			if (requestNode != null)
				_request = MessageUtility.Deserialize(requestNode.InnerText) as ClientRequest;
			else
				_request = null;
		}
	}
}
