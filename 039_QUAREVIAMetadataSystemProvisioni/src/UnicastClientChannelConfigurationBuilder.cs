/*
 * Edits a unicaster configuration XML in place, adding client and server channel elements,
 * sessions under client channels, and attributes on the subsystems and subsystem nodes. It then
 * annotates each session with an XML comment naming its source system and groups. The constructor
 * locates the nodes and creates a channels element if none exists. AddClientChannel sets the
 * current sessions element, so it must be called before AddSession, and sessions always go to the
 * most recently added client channel. Sessions are unique per channel key across the builder, and
 * ApplyComments should run after all sessions so each comment lists every group.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.UnicasterContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB
{
    class UnicastClientChannelConfigurationBuilder
    {
        /// <summary>
        /// New elements and attributes are created from the document that owns the configuration
        /// node, so they can be appended into it.
        /// </summary>
        XmlDocument _xml;
        XmlElement _channels;
        XmlElement _sessions;
        XmlNode _subsystemsNode;
        XmlNode _subsystemNode;        

        /// <summary>
        /// Maps each unicaster channel key to its session element and comment data; it is used to
        /// skip duplicate sessions and to collect their group IDs for ApplyComments.
        /// </summary>
        Dictionary<int, UnicasterChannelComment> _unicasterChannelSession = new Dictionary<int, UnicasterChannelComment>();

        public UnicastClientChannelConfigurationBuilder(XmlNode configurationNode)
        {
            _xml = configurationNode.OwnerDocument;

            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(_xml.NameTable);
            namespaceManager.AddNamespace("local", UnicasterConstants.NamespaceUri);

            _subsystemsNode = configurationNode.SelectSingleNode("local:subsystems", namespaceManager);

            // Only the first subsystem element is used, and a newly created channels element is
            // appended to it.
            _subsystemNode = configurationNode.SelectSingleNode("local:subsystems/local:subsystem", namespaceManager);

            _channels = configurationNode.SelectSingleNode("local:subsystems/local:subsystem/local:channels", namespaceManager) as XmlElement;
            if (_channels == null)
            {
                _channels = _xml.CreateElement("channels", UnicasterConstants.NamespaceUri);
                _subsystemNode.AppendChild(_channels);
            }
        }

        public void AddClientChannel(Int16 systemTypeCd, string systemSubType)
        {
            XmlNode channel = _xml.CreateElement("channel", UnicasterConstants.NamespaceUri);
            _channels.AppendChild(channel);

            addAttribute("type", ChannelSide.client.ToString(), channel);
            addAttribute("system-type", convertSystemTypeCdToString(systemTypeCd), channel);

            if (systemSubType != null)
            {
                addAttribute("system-subtype", systemSubType, channel);
            }

            // Replaces the current sessions target: later AddSession calls attach here until
            // another client channel is added. AddServerChannel does not change it.
            _sessions = _xml.CreateElement("sessions", UnicasterConstants.NamespaceUri);
            channel.AppendChild(_sessions);
            
        }

        public void AddSession(Int32 unicasterChannelKey, Int32 systemID, Nullable<Int16> systemGroupID,
            string remoteHost, string port, string targetSubSystem, bool compressed, bool secure, string networkCardName)
        {
            // A repeated channel key adds no new session element. Only its non-null group ID is
            // recorded for the comment, and the other arguments are ignored.
            if (!_unicasterChannelSession.ContainsKey(unicasterChannelKey))
            {
                XmlElement session = _xml.CreateElement("session", UnicasterConstants.NamespaceUri);
                _sessions.AppendChild(session);

                // A port of "0" omits remotehost, port and NetworkCardName, leaving only the
                // target subsystem and the flags.
                if (port != "0")
                {                
                    addAttribute("remotehost", remoteHost, session);
                    addAttribute("port", port, session);
                    if (!string.IsNullOrEmpty(networkCardName))
                    {
                        addAttribute("NetworkCardName", networkCardName, session);
                    }
                }
                addAttribute("targetsubsystem", targetSubSystem, session);

                // XmlConvert writes booleans as lowercase "true" or "false".
                addAttribute("compressed", XmlConvert.ToString(compressed), session);
                addAttribute("secure", XmlConvert.ToString(secure), session);

                _unicasterChannelSession.Add(unicasterChannelKey, new UnicasterChannelComment(session, systemID, systemGroupID));
            }
            else
            {
                _unicasterChannelSession[unicasterChannelKey].AddSystemGroupID(systemGroupID);
            }
        }

        public void AddServerChannel(Int16 systemTypeCd, string port, Byte portSecurityCd, bool compressed, bool secure, string networkCardName)
        {
            XmlNode channel = _xml.CreateElement("channel", UnicasterConstants.NamespaceUri);
            _channels.AppendChild(channel);

            string systemType = convertSystemTypeCdToString(systemTypeCd);

            addAttribute("type", ChannelSide.server.ToString(), channel);
            addAttribute("system-type", systemType, channel);
            addAttribute("name", systemType, channel);
            addAttribute("port", port, channel);
            if (!string.IsNullOrEmpty(networkCardName))
            {
                addAttribute("NetworkCardName", networkCardName, channel);
            }
            addAttribute("portsecurity", convertPortSecurityCdToString(portSecurityCd), channel);
            
            addAttribute("compressed", XmlConvert.ToString(compressed), channel);
            addAttribute("secure", XmlConvert.ToString(secure), channel);            
        }

        /// <summary>
        /// These three methods each set one attribute. A repeated call replaces the earlier value,
        /// because XmlAttributeCollection.Append first removes an attribute of the same name.
        /// </summary>
        public void AddSID(string sid)
        {
            addAttribute("sid", sid, _subsystemNode);
        }

        public void AddNetsGroup(string group)
        {
            addAttribute("group", group, _subsystemsNode);
        }

        public void AddNetsCoreMode(string mode)
        {
            addAttribute("core-mode", mode, _subsystemsNode);
        }

        /// <summary>
        /// Each call prepends one more comment to every session, so calling it twice duplicates
        /// them.
        /// </summary>
        public void ApplyComments()
        {
            foreach (KeyValuePair<int, UnicasterChannelComment> pair in _unicasterChannelSession)
            {
                pair.Value.AddComment();
            }
        }

        void addAttribute(string attributeName, string attributeValue, XmlNode xmlNode)
        {
            XmlAttribute commandLifetimeMsec = xmlNode.OwnerDocument.CreateAttribute(attributeName);
            commandLifetimeMsec.Value = attributeValue;
            xmlNode.Attributes.Append(commandLifetimeMsec);
        }

        /// <summary>
        /// Parses the numeric code as text into the enum and returns the member name. A value with
        /// no matching member comes back as its digits; convertSystemTypeCdToString works the same
        /// way.
        /// </summary>
        static string convertPortSecurityCdToString(byte portsecurityCd)
        {
            return ((PortSecurity)Enum.Parse(typeof(PortSecurity), portsecurityCd.ToString())).ToString();
        }

        string convertSystemTypeCdToString(Int32 systemTypeCd)
        {
            return ((SystemTypeCode)Enum.Parse(typeof(SystemTypeCode), systemTypeCd.ToString())).ToString();
        }

        /// <summary>
        /// Holds what ApplyComments needs for one session: its node, the system ID from the first
        /// AddSession call for that key, and every non-null group ID seen for it.
        /// </summary>
        private class UnicasterChannelComment
        {
            XmlNode _sessionNode;
            int _systemID;
            List<string> _systemGroupIDs;

            public UnicasterChannelComment(XmlNode sessionNode, Int32 systemID, Nullable<Int16> initialSystemGroupID)
            {
                _sessionNode = sessionNode;
                _systemID = systemID;
                _systemGroupIDs = new List<string>();
                if (initialSystemGroupID != null)
                {
                    _systemGroupIDs.Add((initialSystemGroupID).ToString());
                }
            }

            public void AddSystemGroupID(Nullable<Int16> systemGroupID)
            {
                if (systemGroupID != null)
                {
                    _systemGroupIDs.Add(systemGroupID.ToString());
                }
            }

            /// <summary>
            /// Produces text such as "Source: System ID = 7; System Group IDs: 1, 2", dropping the
            /// group part when none were recorded, and inserts it as the session's first child.
            /// </summary>
            public void AddComment()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Source: System ID = ");
                sb.Append(_systemID);
                if (_systemGroupIDs.Count > 0)
                {
                    sb.Append("; System Group IDs: ");
                    sb.Append(string.Join(", ", _systemGroupIDs.ToArray()));
                }
                XmlComment comment = _sessionNode.OwnerDocument.CreateComment(sb.ToString());
                _sessionNode.PrependChild(comment);
            }
        }
    }
}
