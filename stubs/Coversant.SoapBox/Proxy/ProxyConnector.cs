// Part of the stand-in for Coversant.Proxy.Client (Coversant.SoapBox): opens the TCP connection of
// a session, directly or through an HTTP (CONNECT) or SOCKS 5 proxy.

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Coversant.SoapBox.Base;

namespace Coversant.Proxy.Client
{
    /// <summary>
    /// Opens TCP connections, through the proxy the options name.
    /// </summary>
    internal static class ProxyConnector
    {
        /// <summary>
        /// Connects to the server of <paramref name="options"/>: its EndPoint, else its HostName and Port.
        /// </summary>
        internal static TcpClient Connect(ConnectionOptions options)
        {
            string host = options.EndPoint != null ? options.EndPoint.Address.ToString() : options.HostName;
            int port = options.EndPoint != null ? options.EndPoint.Port : options.Port;
            if (string.IsNullOrEmpty(host))
                throw new ArgumentException("The connection options name no server.", "options");

            var client = new TcpClient();
            try
            {
                if (options.ProxyEndpoint == null)
                {
                    if (options.EndPoint != null)
                        client.Connect(options.EndPoint);
                    else
                        client.Connect(host, port);
                    return client;
                }

                client.Connect(options.ProxyEndpoint);
                if (options.ProxyType == ProxyTypes.Http)
                    connectThroughHttp(client.GetStream(), host, port);
                else
                    ConnectThroughSocks5(client.GetStream(), host, port, options.ProxyUserName, options.ProxyPassword);
                return client;
            }
            catch
            {
                client.Close();
                throw;
            }
        }

        /// <summary>
        /// Asks a SOCKS 5 server on <paramref name="stream"/> to connect to host:port (RFC 1928, with
        /// the user name and password method of RFC 1929 when a user name is given).
        /// </summary>
        internal static void ConnectThroughSocks5(Stream stream, string host, int port, string userName, string password)
        {
            bool withPassword = !string.IsNullOrEmpty(userName);
            stream.Write(withPassword ? new byte[] { 5, 2, 0, 2 } : new byte[] { 5, 1, 0 }, 0, withPassword ? 4 : 3);
            byte[] choice = readExactly(stream, 2);
            if (choice[0] != 5 || choice[1] == 0xFF)
                throw new IOException("The SOCKS 5 proxy accepts none of the offered authentication methods.");
            if (choice[1] == 2)
            {
                byte[] user = Encoding.UTF8.GetBytes(userName ?? string.Empty);
                byte[] pass = Encoding.UTF8.GetBytes(password ?? string.Empty);
                var auth = new MemoryStream();
                auth.WriteByte(1);
                auth.WriteByte((byte)user.Length);
                auth.Write(user, 0, user.Length);
                auth.WriteByte((byte)pass.Length);
                auth.Write(pass, 0, pass.Length);
                stream.Write(auth.ToArray(), 0, (int)auth.Length);
                if (readExactly(stream, 2)[1] != 0)
                    throw new IOException("The SOCKS 5 proxy refused the user name and password.");
            }

            var request = new MemoryStream();
            request.Write(new byte[] { 5, 1, 0 }, 0, 3);
            IPAddress address;
            if (IPAddress.TryParse(host, out address) && address.AddressFamily == AddressFamily.InterNetwork)
            {
                request.WriteByte(1);
                request.Write(address.GetAddressBytes(), 0, 4);
            }
            else
            {
                byte[] name = Encoding.ASCII.GetBytes(host);
                request.WriteByte(3);
                request.WriteByte((byte)name.Length);
                request.Write(name, 0, name.Length);
            }
            request.WriteByte((byte)(port >> 8));
            request.WriteByte((byte)port);
            stream.Write(request.ToArray(), 0, (int)request.Length);

            byte[] reply = readExactly(stream, 4);
            if (reply[1] != 0)
                throw new IOException(string.Format("The SOCKS 5 proxy could not connect to {0}:{1} (reply {2}).", host, port, reply[1]));
            int addressLength = reply[3] == 1 ? 4 : reply[3] == 4 ? 16 : readExactly(stream, 1)[0];
            readExactly(stream, addressLength + 2);
        }

        private static void connectThroughHttp(Stream stream, string host, int port)
        {
            byte[] request = Encoding.ASCII.GetBytes(string.Format("CONNECT {0}:{1} HTTP/1.1\r\nHost: {0}:{1}\r\n\r\n", host, port));
            stream.Write(request, 0, request.Length);

            // The answer is read byte by byte up to its blank line, so no byte of the tunnel is taken.
            var answer = new StringBuilder();
            while (!answer.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
            {
                int b = stream.ReadByte();
                if (b < 0)
                    throw new IOException("The HTTP proxy closed the connection.");
                answer.Append((char)b);
            }
            string statusLine = answer.ToString().Split('\r')[0];
            string[] parts = statusLine.Split(' ');
            if (parts.Length < 2 || parts[1] != "200")
                throw new IOException("The HTTP proxy refused the tunnel: " + statusLine);
        }

        private static byte[] readExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read <= 0)
                    throw new IOException("The connection closed during the proxy handshake.");
                done += read;
            }
            return buffer;
        }
    }
}
