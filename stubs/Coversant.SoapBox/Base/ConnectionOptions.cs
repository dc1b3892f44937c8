// Stand-in for Coversant.SoapBox.Base.ConnectionOptions (Coversant.SoapBox): where a Session
// connects (an address, or a host name and port), the XMPP domain it logs in to, and an optional
// proxy to go through.

using System.Net;
using Coversant.Proxy.Client;

namespace Coversant.SoapBox.Base
{
    /// <summary>
    /// The server, domain and proxy a session uses.
    /// </summary>
    public class ConnectionOptions
    {
        /// <summary>
        /// The XMPP domain the account belongs to (the part after '@').
        /// </summary>
        public string XMPPDomain { get; set; }

        /// <summary>
        /// The server's address; when null, <see cref="HostName"/> and <see cref="Port"/> are used.
        /// </summary>
        public IPEndPoint EndPoint { get; set; }

        public string HostName { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// The proxy to connect through; null connects directly.
        /// </summary>
        public IPEndPoint ProxyEndpoint { get; set; }

        public ProxyTypes ProxyType { get; set; }

        public string ProxyUserName { get; set; }

        public string ProxyPassword { get; set; }
    }
}
