// Stand-in for the news service, the server the splash screen's news client
// (QUAREVIA.News.Service.MessageManager.NewsServiceFacade) logs in to and asks for headlines. It
// listens on 127.0.0.1 and answers from a headlines file, one headline a line:
//   time (UTC, yyyy-MM-ddTHH:mm:ssZ) <TAB> category <TAB> source number <TAB> text
// (lines starting with '#' are comments). The file is read again for every request.
// Conversation (UTF-8 lines, tab-separated fields), as the client speaks it:
//   LOGIN rom user password enablements  -> OK
//   HEADLINES count filter               -> up to count lines "time<TAB>text", newest first, of the
//                                           category filter (all when empty) and of the sources
//                                           the login enabled; then END. Before a login: ERROR.
//   LOGOUT                               -> the connection is closed.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NewsService
{
    /// <summary>
    /// The news service stand-in: a TCP server on 127.0.0.1 answering from a headlines file.
    /// </summary>
    public sealed class NewsServer
    {
        private const string TIME_FORMAT = "yyyy-MM-ddTHH:mm:ssZ";

        private readonly string _headlinesFile;
        private TcpListener _listener;

        /// <summary>
        /// Creates the server over <paramref name="headlinesFile"/>.
        /// </summary>
        public NewsServer(string headlinesFile)
        {
            _headlinesFile = headlinesFile;
        }

        /// <summary>
        /// Port the server listens on, once started.
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Starts listening on 127.0.0.1:<paramref name="port"/> (0 picks a free port).
        /// </summary>
        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            var acceptThread = new Thread(acceptClients) { IsBackground = true, Name = "NewsServer" };
            acceptThread.Start();
        }

        /// <summary>
        /// Stops listening.
        /// </summary>
        public void Stop()
        {
            _listener.Stop();
        }

        private void acceptClients()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }

                new Thread(() => serve(client)) { IsBackground = true }.Start();
            }
        }

        private void serve(TcpClient client)
        {
            using (client)
            {
                var encoding = new UTF8Encoding(false);
                var reader = new StreamReader(client.GetStream(), encoding);
                var writer = new StreamWriter(client.GetStream(), encoding) { NewLine = "\n", AutoFlush = true };
                string[] enablements = null;
                try
                {
                    for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                    {
                        string[] fields = line.Split('\t');
                        switch (fields[0])
                        {
                            case "LOGIN":
                                enablements = fields.Length > 4 ? fields[4].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
                                Console.WriteLine("LOGIN rom {0} user {1} sources {2}", field(fields, 1), field(fields, 2), string.Join(",", enablements));
                                writer.WriteLine("OK");
                                break;
                            case "HEADLINES":
                                int count;
                                if (enablements == null)
                                {
                                    writer.WriteLine("ERROR\tnot logged in");
                                }
                                else if (!int.TryParse(field(fields, 1), out count) || count < 0)
                                {
                                    writer.WriteLine("ERROR\tbad count");
                                }
                                else
                                {
                                    List<string> headlines = readHeadlines(field(fields, 2), enablements, count);
                                    Console.WriteLine("HEADLINES '{0}': {1}", field(fields, 2), headlines.Count);
                                    headlines.ForEach(writer.WriteLine);
                                    writer.WriteLine("END");
                                }
                                break;
                            case "LOGOUT":
                                Console.WriteLine("LOGOUT");
                                return;
                            default:
                                writer.WriteLine("ERROR\tunknown request");
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private List<string> readHeadlines(string filter, string[] enablements, int count)
        {
            var headlines = new List<KeyValuePair<DateTime, string>>();
            foreach (string line in File.ReadAllLines(_headlinesFile))
            {
                string[] fields = line.Split('\t');
                DateTime time;
                if (line.StartsWith("#") || fields.Length < 4
                    || !DateTime.TryParseExact(fields[0], TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time))
                {
                    continue;
                }

                if ((filter.Length == 0 || string.Equals(fields[1], filter, StringComparison.OrdinalIgnoreCase)) && enablements.Contains(fields[2]))
                {
                    headlines.Add(new KeyValuePair<DateTime, string>(time, fields[3]));
                }
            }

            return headlines.OrderByDescending(headline => headline.Key).Take(count)
                .Select(headline => headline.Key.ToString(TIME_FORMAT, CultureInfo.InvariantCulture) + "\t" + headline.Value).ToList();
        }

        private static string field(string[] fields, int index)
        {
            return index < fields.Length ? fields[index] : string.Empty;
        }
    }
}
