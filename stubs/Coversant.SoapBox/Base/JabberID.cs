// Stand-in for Coversant.SoapBox.Base.JabberID (Coversant.SoapBox): an XMPP address
// "user@server/resource", parsed from text or built from its parts.

using System;

namespace Coversant.SoapBox.Base
{
    /// <summary>
    /// An XMPP address: user name, server and resource.
    /// </summary>
    [Serializable]
    public class JabberID
    {
        /// <summary>
        /// An empty address whose parts are set afterwards.
        /// </summary>
        public JabberID()
        {
        }

        /// <summary>
        /// Parses "user@server/resource"; the user name and the resource are optional.
        /// </summary>
        public JabberID(string jabberID)
        {
            string text = jabberID ?? string.Empty;
            int slash = text.IndexOf('/');
            if (slash >= 0)
            {
                Resource = text.Substring(slash + 1);
                text = text.Substring(0, slash);
            }
            int at = text.IndexOf('@');
            if (at >= 0)
            {
                UserName = text.Substring(0, at);
                text = text.Substring(at + 1);
            }
            Server = text;
        }

        /// <summary>
        /// Parses <paramref name="jabberID"/> and gives it <paramref name="resource"/> in place of
        /// any resource it names; an empty resource leaves the address without one.
        /// </summary>
        public JabberID(string jabberID, string resource)
            : this(jabberID)
        {
            Resource = resource;
        }

        /// <summary>
        /// The address made of its three parts.
        /// </summary>
        public JabberID(string userName, string server, string resource)
        {
            UserName = userName;
            Server = server;
            Resource = resource;
        }

        public string UserName { get; set; }

        public string Server { get; set; }

        internal string Resource { get; set; }

        /// <summary>
        /// The address without its resource, as a new JabberID.
        /// </summary>
        public JabberID BareJID
        {
            get { return new JabberID(UserName, Server, null); }
        }

        /// <summary>
        /// "user@server", without the resource.
        /// </summary>
        public string JabberIDNoResource
        {
            get { return string.IsNullOrEmpty(UserName) ? (Server ?? string.Empty) : UserName + "@" + Server; }
        }

        /// <summary>
        /// "user@server/resource", or less where parts are empty.
        /// </summary>
        public string FullJabberID
        {
            get { return string.IsNullOrEmpty(Resource) ? JabberIDNoResource : JabberIDNoResource + "/" + Resource; }
        }

        public override string ToString()
        {
            return FullJabberID;
        }
    }
}
