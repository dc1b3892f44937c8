// Stand-in for the provisioning web service: answers the client's SOAP calls (document/literal over
// HTTP) on 127.0.0.1 from its ProvisioningData.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace QUAREVIA.ProvisioningService
{
    /// <summary>
    /// Listens on http://127.0.0.1:port/ and serves the operations the provisioning client calls:
    /// RegisterSystem1x33, Login_4x82, Logout, IsPasswordChangeNeeded, ChangePassword, StartTask,
    /// ReportTaskEvent, EndTask and GetSegmentsConfiguration. Any other operation gets a SOAP fault.
    /// </summary>
    public sealed class ProvisioningServer : IDisposable
    {
        /// <summary>XML namespace of the service's messages.</summary>
        public const string NAMESPACE = "http://www.quarevia.com/Metadata/System/Provisioning/WS/";

        private const string SOAP_NAMESPACE = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string XSI_NAMESPACE = "http://www.w3.org/2001/XMLSchema-instance";

        private readonly ProvisioningData _data;
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, XmlSerializer> _serializers = new Dictionary<string, XmlSerializer>();
        private readonly int _port;
        private Thread _thread;

        /// <summary>Creates the server of the data file <paramref name="dataFileName"/> on <paramref name="port"/>.</summary>
        public ProvisioningServer(string dataFileName, int port)
        {
            _data = new ProvisioningData(dataFileName);
            _port = port;
            _listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/", port));
        }

        /// <summary>The port the server listens on.</summary>
        public int Port
        {
            get { return _port; }
        }

        /// <summary>The service's data: users, systems, sessions and tasks.</summary>
        public ProvisioningData Data
        {
            get { return _data; }
        }

        /// <summary>Starts listening.</summary>
        public void Start()
        {
            _listener.Start();
            _thread = new Thread(serve) { IsBackground = true, Name = "Provisioning service stand-in" };
            _thread.Start();
        }

        /// <summary>Stops listening.</summary>
        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }

        private void serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // Stopped.
                    return;
                }

                ThreadPool.QueueUserWorkItem(state => answer((HttpListenerContext)state), context);
            }
        }

        private void answer(HttpListenerContext context)
        {
            byte[] body;
            int status = 200;
            try
            {
                var request = new XmlDocument { XmlResolver = null };
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    request.LoadXml(reader.ReadToEnd());
                }
                var nsmgr = new XmlNamespaceManager(request.NameTable);
                nsmgr.AddNamespace("soap", SOAP_NAMESPACE);
                var operation = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", nsmgr);
                object result = call(operation);
                body = envelope(writer =>
                {
                    writer.WriteStartElement(operation.LocalName + "Response", NAMESPACE);
                    serializer(result.GetType(), operation.LocalName + "Result").Serialize(writer, result);
                    writer.WriteEndElement();
                });
            }
            catch (Exception ex)
            {
                status = 500;
                body = envelope(writer =>
                {
                    writer.WriteStartElement("soap", "Fault", SOAP_NAMESPACE);
                    writer.WriteElementString("faultcode", "soap:Server");
                    writer.WriteElementString("faultstring", ex.Message);
                    writer.WriteEndElement();
                });
            }

            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private object call(XmlElement operation)
        {
            switch (operation.LocalName)
            {
                case "RegisterSystem1x33":
                    return _data.RegisterSystem(text(operation, "identity"), text(operation, "password"),
                        integer(operation, "systemTypeCode"), text(operation, "machineName"));
                case "Login_4x82":
                    return _data.Login(text(operation, "identity"), text(operation, "password"), integer(operation, "systemID"),
                        text(operation, "machineName"), integer(operation, "loginSessionKeyToReplace"));
                case "Logout":
                    return _data.Logout(integer(operation, "sessionID"), guid(operation, "sessionToken"));
                case "IsPasswordChangeNeeded":
                    return _data.IsPasswordChangeNeeded(integer(operation, "sessionID"), guid(operation, "sessionToken"));
                case "ChangePassword":
                    return _data.ChangePassword(text(operation, "username"), text(operation, "oldPassword"), text(operation, "newPassword"));
                case "StartTask":
                    string entityKey = text(operation, "entityKey");
                    return _data.StartTask(integer(operation, "sessionID"), guid(operation, "sessionToken"),
                        integer(operation, "systemKey"), integer(operation, "dqEventHistoryKey"), integer(operation, "taskType"),
                        entityKey == null ? (int?)null : XmlConvert.ToInt32(entityKey));
                case "ReportTaskEvent":
                    return _data.ReportTaskEvent(integer(operation, "sessionID"), guid(operation, "sessionToken"),
                        integer(operation, "taskKey"), text(operation, "description"), text(operation, "statusReport"));
                case "EndTask":
                    return _data.EndTask(integer(operation, "sessionID"), guid(operation, "sessionToken"), integer(operation, "taskKey"));
                case "GetSegmentsConfiguration":
                    return _data.GetSegmentsConfiguration();
                default:
                    throw new NotSupportedException("The provisioning service stand-in does not serve " + operation.LocalName + ".");
            }
        }

        private XmlSerializer serializer(Type type, string elementName)
        {
            lock (_serializers)
            {
                XmlSerializer result;
                string key = type.FullName + "/" + elementName;
                if (!_serializers.TryGetValue(key, out result))
                {
                    result = new XmlSerializer(type, new XmlRootAttribute(elementName) { Namespace = NAMESPACE });
                    _serializers.Add(key, result);
                }
                return result;
            }
        }

        private static byte[] envelope(Action<XmlWriter> writeBody)
        {
            var stream = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("soap", "Envelope", SOAP_NAMESPACE);
                writer.WriteAttributeString("xmlns", "xsi", null, XSI_NAMESPACE);
                writer.WriteStartElement("soap", "Body", SOAP_NAMESPACE);
                writeBody(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return stream.ToArray();
        }

        /// <summary>The value of a parameter; null when it is absent or nil.</summary>
        private static string text(XmlElement operation, string name)
        {
            foreach (XmlNode node in operation.ChildNodes)
            {
                var element = node as XmlElement;
                if (element != null && element.LocalName == name)
                {
                    return element.GetAttribute("nil", XSI_NAMESPACE) == "true" ? null : element.InnerText;
                }
            }
            return null;
        }

        private static int integer(XmlElement operation, string name)
        {
            return XmlConvert.ToInt32(text(operation, name));
        }

        private static Guid guid(XmlElement operation, string name)
        {
            return new Guid(text(operation, name));
        }
    }
}
