/*
 * A parameterless request for the list of request categories, paired with a response that carries
 * them. Unlike the other packets here, the response stores the whole list as one XmlSerializer
 * document, inside a RequestCategories element that is written and read without this type's
 * namespace.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [AsynchronousPacket(typeof(GenericIQGetPacket))]
    public sealed class GetRequestCategoriesRequest : IQGetPacket
    {
        private static readonly string _requestNamespaceAsTypeName = typeof(GetRequestCategoriesRequest).ToString();

        /// <summary>
        /// Unlike the JabberID overload, this constructor passes no response type or recipient to
        /// the base.
        /// </summary>
        public GetRequestCategoriesRequest()
            : base(_requestNamespaceAsTypeName)
        {
        }
        public GetRequestCategoriesRequest(JabberID to)
            : base(_requestNamespaceAsTypeName, typeof(GetRequestCategoriesResponse), to)
        {
        }
    }

    [AsynchronousPacket(typeof(IQResultResponse))]
    public sealed class GetRequestCategoriesResponse : IQResultPacket
    {
        private static readonly string _responseNamespaceAsTypeName = typeof(GetRequestCategoriesResponse).ToString();
        private const string REQUEST_CATEGORIES_TAG = "RequestCategories";

        public List<RequestCategory> RequestCategories
        {
            get { return _requestCategories; }
        }

        private List<RequestCategory> _requestCategories = new List<RequestCategory>();

        public GetRequestCategoriesResponse()
            : base(_responseNamespaceAsTypeName)
        {
        }

        /// <summary>
        /// Rejects a null list. The caller's list object itself is stored, not a copy, so later
        /// changes the caller makes to it show up in the response.
        /// </summary>
        public GetRequestCategoriesResponse(GetRequestCategoriesRequest request, List<RequestCategory> requestCategories)
            : base(_responseNamespaceAsTypeName, request)
        {
            if (requestCategories == null) throw new System.ArgumentNullException("listOfCategories");

            _requestCategories = requestCategories;
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);

            XmlElement query = properties["iq"]["query"];
            StringBuilder sb = new StringBuilder();

            using (StringWriter sw = new StringWriter(sb))
            {
                XmlSerializer ser = new XmlSerializer(typeof(List<RequestCategory>));
                // The namespace table holding only an empty name stops XmlSerializer from adding
                // the xsi and xsd declarations to the root element.
                ser.Serialize(sw, _requestCategories, new XmlSerializerNamespaces(new XmlQualifiedName[] { new XmlQualifiedName(string.Empty) }));
            }
            XMLNodeUtilities.SetElementText(query, REQUEST_CATEGORIES_TAG, sb.ToString());
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
			// The RequestCategories element must be present, or reading InnerText throws. The
			// deserialized list replaces the current one.
			using (StringReader sr = new StringReader(properties["iq"]["query"][REQUEST_CATEGORIES_TAG].InnerText))
			{
				XmlSerializer ser = new XmlSerializer(typeof(List<RequestCategory>));
				_requestCategories = ser.Deserialize(sr) as List<RequestCategory>;
			}
        }
    }
}
