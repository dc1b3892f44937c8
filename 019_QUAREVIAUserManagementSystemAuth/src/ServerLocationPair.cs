/*
 * Pairs a location name with a server name as two plain settable strings.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class ServerLocationPair
    {
        /// <summary>
        /// Null until set, because the constructor assigns nothing.
        /// </summary>
        private string _location;
        private string _server;

        public ServerLocationPair()
        {

        }

        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public string Server
        {
            get { return _server; }
            set { _server = value; }
        }
    }
}
