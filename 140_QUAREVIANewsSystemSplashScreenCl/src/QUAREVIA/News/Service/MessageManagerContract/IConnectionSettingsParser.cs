using System.Collections.Generic;
using System.Net;

namespace QUAREVIA.News.Service.MessageManagerContract
{
    /// <summary>
    /// Source of the addresses of the news servers a client connects to, in the order they are tried.
    /// </summary>
    public interface IConnectionSettingsParser
    {
        /// <summary>
        /// The server addresses; an entry that cannot be read is left out.
        /// </summary>
        IList<DnsEndPoint> GetEndPoints();
    }
}
