using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.News.Service.MessageManagerContract;

namespace QUAREVIA.News.Service.MessageManager.ConnectionSettingsProvider
{
    /// <summary>
    /// Reads the news server addresses from the text the host sends: <c>name:port</c> entries
    /// separated by commas or semicolons, e.g. <c>news1:4100,news2:4100</c>.
    /// </summary>
    public sealed class StringConnectionSettingsParser : IConnectionSettingsParser
    {
        private static readonly char[] SEPARATORS = { ',', ';' };

        private readonly string _serverAddresses;

        /// <summary>
        /// Creates the parser over <paramref name="serverAddresses"/>; null counts as no address.
        /// </summary>
        public StringConnectionSettingsParser(string serverAddresses)
        {
            _serverAddresses = serverAddresses ?? string.Empty;
        }

        /// <summary>
        /// The addresses in the order they are written; an entry without a name or with a port
        /// that is not a number from 1 to 65535 is logged and left out.
        /// </summary>
        public IList<DnsEndPoint> GetEndPoints()
        {
            var endPoints = new List<DnsEndPoint>();
            foreach (string entry in _serverAddresses.Split(SEPARATORS, StringSplitOptions.RemoveEmptyEntries))
            {
                string address = entry.Trim();
                int colon = address.LastIndexOf(':');
                int port;
                if (colon <= 0
                    || !int.TryParse(address.Substring(colon + 1), NumberStyles.None, CultureInfo.InvariantCulture, out port)
                    || port < 1 || port > IPEndPoint.MaxPort)
                {
                    Log.Error("[{0}]: GetEndPoints - invalid server address '{1}'", GetType().Name, address);
                    continue;
                }

                endPoints.Add(new DnsEndPoint(address.Substring(0, colon), port));
            }

            return endPoints;
        }
    }
}
