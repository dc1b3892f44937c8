/*
 * Sealed holder for the DNS name and port number of a news server.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public sealed class NewsServerInfo
    {
        string _dnsName;
        /// <summary>
        /// Kept as int with no check, so values outside the 0–65535 port range are stored
        /// unchanged.
        /// </summary>
        int _portNumber;

        public NewsServerInfo()
        {
         
        }

        public string DnsName
        {
            get { return _dnsName; }
            set { _dnsName = value; }
        }
        
        public int PortNumber
        {
            get { return _portNumber; }
            set { _portNumber = value; }
        }
    }
}
