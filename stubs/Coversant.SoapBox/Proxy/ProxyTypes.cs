// Stand-in for Coversant.Proxy.Client.ProxyTypes (Coversant.SoapBox): the kinds of proxy a
// session can connect through.

namespace Coversant.Proxy.Client
{
    /// <summary>
    /// Kinds of proxy.
    /// </summary>
    public enum ProxyTypes
    {
        /// <summary>An HTTP proxy that tunnels with CONNECT.</summary>
        Http,

        /// <summary>A SOCKS 5 proxy, with user name and password when they are given.</summary>
        Socks5
    }
}
