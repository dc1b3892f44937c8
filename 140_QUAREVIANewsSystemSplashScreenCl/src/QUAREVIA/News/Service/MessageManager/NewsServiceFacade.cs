using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.News.Domain.Data;
using QUAREVIA.News.Domain.DataContract;
using QUAREVIA.News.Domain.DataContract.Collections;
using QUAREVIA.News.Service.CacheContract;
using QUAREVIA.News.Service.MessageManagerContract;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.Service.MessageManager
{
    /// <summary>
    /// Connection of a news client to a news server over TCP. The conversation is in UTF-8 lines
    /// whose fields are separated by tabs:
    /// <list type="bullet">
    /// <item><c>LOGIN rom user password enablements</c>, answered by <c>OK</c> or <c>ERROR text</c>;</item>
    /// <item><c>HEADLINES count filter</c>, answered by up to <c>count</c> lines
    /// <c>time text</c> (time in UTC as <c>yyyy-MM-ddTHH:mm:ssZ</c>, newest first) and a line <c>END</c>,
    /// or by <c>ERROR text</c>;</item>
    /// <item><c>LOGOUT</c>, after which the server closes the connection.</item>
    /// </list>
    /// The servers are tried in the order the connection settings give them; the first one that
    /// accepts the login serves the session.
    /// </summary>
    public sealed class NewsServiceFacade : IServiceFacade
    {
        private const string TIME_FORMAT = "yyyy-MM-ddTHH:mm:ssZ";
        private const int CONNECT_TIMEOUT = 5000;
        private const int RECEIVE_TIMEOUT = 30000;

        private readonly object _syncRoot = new object();
        private readonly IConfiguration _configuration;
        private readonly IConnectionSettingsParser _connectionSettingsParser;
        private TcpClient _client;
        private StreamReader _reader;
        private StreamWriter _writer;

        /// <summary>
        /// Creates the facade of the news system named by <paramref name="configuration"/>, whose
        /// servers <paramref name="connectionSettingsParser"/> gives.
        /// </summary>
        public NewsServiceFacade(IConfiguration configuration, IConnectionSettingsParser connectionSettingsParser)
        {
            _configuration = Guard.ArgumentNotNull(configuration, "configuration");
            _connectionSettingsParser = Guard.ArgumentNotNull(connectionSettingsParser, "connectionSettingsParser");
        }

        /// <summary>
        /// Opens a session with the first server that accepts it.
        /// </summary>
        /// <exception cref="InvalidOperationException">No server accepted the login.</exception>
        public void Login(string userName, string password, string enablements)
        {
            lock (_syncRoot)
            {
                closeConnection();
                foreach (DnsEndPoint endPoint in _connectionSettingsParser.GetEndPoints())
                {
                    try
                    {
                        openConnection(endPoint);
                        sendLine("LOGIN", _configuration.GetSystemId().ToString(CultureInfo.InvariantCulture), userName, password ?? string.Empty, enablements ?? string.Empty);
                        string answer = receiveLine();
                        if (answer == "OK")
                        {
                            Log.Info("[{0}]: Login - session opened with {1}:{2}", GetType().Name, endPoint.Host, endPoint.Port);
                            return;
                        }

                        Log.Error("[{0}]: Login - {1}:{2} refused the login: {3}", GetType().Name, endPoint.Host, endPoint.Port, answer);
                    }
                    catch (Exception ex)
                    {
                        if (!(ex is IOException || ex is SocketException || ex is ObjectDisposedException))
                        {
                            throw;
                        }

                        Log.Error(ex, "[{0}]: Login - connection to {1}:{2} failed", GetType().Name, endPoint.Host, endPoint.Port);
                    }

                    closeConnection();
                }

                throw new InvalidOperationException("No news server accepted the login.");
            }
        }

        /// <summary>
        /// Asks the server for the newest headlines of <paramref name="filter"/>.
        /// </summary>
        /// <exception cref="InvalidOperationException">No session is open, or the server refused the request.</exception>
        public IHeadlineCollection GetHeadlines(string filter, ushort count)
        {
            Guard.ArgumentNotNull(filter, "filter");
            lock (_syncRoot)
            {
                if (_client == null)
                {
                    throw new InvalidOperationException("No session with a news server is open.");
                }

                sendLine("HEADLINES", count.ToString(CultureInfo.InvariantCulture), filter);
                var headlines = new List<IHeadline>();
                for (string line = receiveLine(); line != "END"; line = receiveLine())
                {
                    string[] fields = line.Split(new[] { '\t' }, 2);
                    if (fields[0] == "ERROR")
                    {
                        throw new InvalidOperationException(string.Format("The news server refused the headlines of '{0}': {1}", filter, fields.Length > 1 ? fields[1] : string.Empty));
                    }

                    DateTime time;
                    if (fields.Length < 2
                        || !DateTime.TryParseExact(fields[0], TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time))
                    {
                        Log.Error("[{0}]: GetHeadlines - unreadable headline '{1}'", GetType().Name, line);
                        continue;
                    }

                    headlines.Add(new Headline(time, fields[1]));
                }

                Log.Info("[{0}]: GetHeadlines - {1} headlines of '{2}'", GetType().Name, headlines.Count, filter);
                return new HeadlineCollection(headlines);
            }
        }

        /// <summary>
        /// Closes the session; does nothing when none is open.
        /// </summary>
        public void Logout()
        {
            lock (_syncRoot)
            {
                if (_client == null)
                {
                    return;
                }

                try
                {
                    sendLine("LOGOUT");
                }
                catch (IOException ex)
                {
                    Log.Warn(ex, "[{0}]: Logout - the server is gone", GetType().Name);
                }

                closeConnection();
                Log.Info("[{0}]: Logout - session closed", GetType().Name);
            }
        }

        private void openConnection(DnsEndPoint endPoint)
        {
            _client = new TcpClient();
            IAsyncResult connecting = _client.BeginConnect(endPoint.Host, endPoint.Port, null, null);
            if (!connecting.AsyncWaitHandle.WaitOne(CONNECT_TIMEOUT))
            {
                throw new IOException(string.Format("No answer within {0} ms.", CONNECT_TIMEOUT));
            }

            _client.EndConnect(connecting);
            _client.ReceiveTimeout = RECEIVE_TIMEOUT;
            var encoding = new UTF8Encoding(false);
            NetworkStream stream = _client.GetStream();
            _reader = new StreamReader(stream, encoding);
            _writer = new StreamWriter(stream, encoding) { NewLine = "\n", AutoFlush = true };
        }

        private void closeConnection()
        {
            if (_client != null)
            {
                _client.Close();
            }

            _client = null;
            _reader = null;
            _writer = null;
        }

        private void sendLine(params string[] fields)
        {
            // Tabs and line breaks inside a field would split it; they travel as spaces.
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i] = fields[i].Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
            }

            _writer.WriteLine(string.Join("\t", fields));
        }

        private string receiveLine()
        {
            string line = _reader.ReadLine();
            if (line == null)
            {
                throw new IOException("The news server closed the connection.");
            }

            return line;
        }
    }
}
