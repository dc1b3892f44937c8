// Stand-in for Coversant.SoapBox.Base.PacketFactory (Coversant.SoapBox): turns the stanzas a session
// receives into packet objects and hands them to the handlers registered for their type. Each IQ
// kind (get, set, result) has a generic packet type; packet types registered under it (see
// AssemblyPacketScanner) take priority when the IQ's payload element has their name and namespace;
// likewise available presences with an extension element that a registered AvailableRequest claims.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using Coversant.SoapBox.Core.IQ;
using Coversant.SoapBox.Core.Message;
using Coversant.SoapBox.Core.Presence;
using Coversant.SoapBox.Core.Stream;

namespace Coversant.SoapBox.Base
{
    /// <summary>
    /// Creates packets from received XML and dispatches them to handlers.
    /// </summary>
    public sealed class PacketFactory
    {
        /// <summary>
        /// A handler of received packets.
        /// </summary>
        public delegate void PacketReceivedDelegate(Packet packet);

        private const string STREAMS_NAMESPACE = "http://etherx.jabber.org/streams";

        private readonly object _syncRoot = new object();
        private readonly Dictionary<Type, List<IQPacket>> _priorityTrees = new Dictionary<Type, List<IQPacket>>();
        private readonly List<AvailableRequest> _presenceTypes = new List<AvailableRequest>();
        private readonly List<KeyValuePair<Type, PacketReceivedDelegate>> _handlers = new List<KeyValuePair<Type, PacketReceivedDelegate>>();

        internal PacketFactory()
        {
        }

        /// <summary>
        /// Files <paramref name="packetType"/> under the generic packet type <paramref name="genericType"/>.
        /// Only IQ packets with a payload element and available presences with an extension element
        /// can be told apart this way; others are skipped.
        /// </summary>
        internal void Register(Type genericType, Type packetType)
        {
            object instance = Activator.CreateInstance(packetType, true);
            var presence = instance as AvailableRequest;
            if (presence != null && presence.ExtensionName != null)
            {
                lock (_syncRoot)
                {
                    _presenceTypes.RemoveAll(p => p.ExtensionName == presence.ExtensionName && p.ExtensionNamespace == presence.ExtensionNamespace);
                    _presenceTypes.Add(presence);
                }
                return;
            }
            var prototype = instance as IQPacket;
            if (prototype == null || prototype.PayloadName == null)
                return;
            lock (_syncRoot)
            {
                List<IQPacket> tree;
                if (!_priorityTrees.TryGetValue(genericType, out tree))
                    _priorityTrees[genericType] = tree = new List<IQPacket>();
                tree.RemoveAll(p => p.PayloadName == prototype.PayloadName && p.PayloadNamespace == prototype.PayloadNamespace);
                tree.Add(prototype);
            }
        }

        /// <summary>
        /// The packet a received stanza stands for, filled from its XML; null for a stanza this
        /// library does not know (an IQ error, for example).
        /// </summary>
        internal Packet CreatePacket(XmlElement stanza)
        {
            Packet packet = choosePacket(stanza);
            if (packet == null)
                return null;
            var document = new XmlDocument();
            document.AppendChild(document.ImportNode(stanza, true));
            packet.SetProperties(document);
            return packet;
        }

        /// <summary>
        /// A new packet of the type registered for the IQ payload <paramref name="name"/> in
        /// <paramref name="namespaceURI"/> under <paramref name="genericType"/>, or null.
        /// </summary>
        internal Packet CreateRegistered(Type genericType, string name, string namespaceURI)
        {
            lock (_syncRoot)
            {
                List<IQPacket> tree;
                if (_priorityTrees.TryGetValue(genericType, out tree))
                {
                    IQPacket prototype = tree.Find(p => p.PayloadName == name && p.PayloadNamespace == namespaceURI);
                    if (prototype != null)
                        return prototype.CreateInstance();
                }
            }
            return null;
        }

        internal void AddHandler(Type packetType, PacketReceivedDelegate handler)
        {
            lock (_syncRoot)
                _handlers.Add(new KeyValuePair<Type, PacketReceivedDelegate>(packetType, handler));
        }

        internal void RemoveHandler(Type packetType, PacketReceivedDelegate handler)
        {
            lock (_syncRoot)
            {
                int index = _handlers.FindIndex(h => h.Key == packetType && h.Value == handler);
                if (index >= 0)
                    _handlers.RemoveAt(index);
            }
        }

        /// <summary>
        /// Calls every handler registered for the packet's type or one of its base types. A failing
        /// handler is traced and does not stop the others.
        /// </summary>
        internal void Dispatch(Packet packet)
        {
            List<PacketReceivedDelegate> handlers;
            lock (_syncRoot)
                handlers = _handlers.FindAll(h => h.Key.IsInstanceOfType(packet)).ConvertAll(h => h.Value);
            foreach (PacketReceivedDelegate handler in handlers)
            {
                try
                {
                    handler(packet);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("Packet handler failed on {0}: {1}", packet.GetType().Name, ex));
                }
            }
        }

        /// <summary>
        /// The registered available presence whose extension element <paramref name="stanza"/>
        /// holds, else a plain one.
        /// </summary>
        private Packet createAvailable(XmlElement stanza)
        {
            lock (_syncRoot)
            {
                foreach (AvailableRequest prototype in _presenceTypes)
                {
                    if (stanza[prototype.ExtensionName, prototype.ExtensionNamespace] != null)
                        return prototype.CreateInstance();
                }
            }
            return new AvailableRequest();
        }

        private Packet choosePacket(XmlElement stanza)
        {
            string type = stanza.GetAttribute("type");
            switch (stanza.LocalName)
            {
                case "iq":
                    Type genericType = type == "get" ? typeof(GenericIQGetPacket)
                        : type == "set" ? typeof(GenericIQSetPacket)
                        : type == "result" ? typeof(IQResultResponse)
                        : null;
                    if (genericType == null)
                        return null;
                    XmlElement payload = IQPacket.FindPayload(stanza);
                    Packet registered = payload != null ? CreateRegistered(genericType, payload.LocalName, payload.NamespaceURI) : null;
                    return registered ?? (Packet)Activator.CreateInstance(genericType, true);
                case "message":
                    if (FileMessagePacket.HoldsFile(stanza))
                        return new FileMessagePacket();
                    if (type == "chat")
                        return new ChatMessagePacket();
                    if (type == "headline")
                        return new HeadlineMessagePacket();
                    return new MessagePacket();
                case "presence":
                    switch (type)
                    {
                        case "":
                            return createAvailable(stanza);
                        case "unavailable":
                            return new UnavailableRequest();
                        case "probe":
                            return new ProbeRequest();
                        case "subscribe":
                            return new SubscribeRequest();
                        case "subscribed":
                            return new SubscribedResponse();
                        case "unsubscribe":
                            return new UnsubscribeRequest();
                        case "unsubscribed":
                            return new UnsubscribedResponse();
                    }
                    return null;
                case "error":
                    return stanza.NamespaceURI == STREAMS_NAMESPACE ? new StreamErrorResponse() : null;
            }
            return null;
        }
    }
}
