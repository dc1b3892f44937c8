// Stand-in for the extension list of Coversant.SoapBox.Base.Packet (Coversant.SoapBox): the
// extensions read from a received stanza, looked up by their type.

using System;
using System.Collections.Generic;

namespace Coversant.SoapBox.Base
{
    /// <summary>
    /// The extensions of a packet.
    /// </summary>
    public sealed class PacketExtensionCollection
    {
        private readonly List<object> _items = new List<object>();

        internal PacketExtensionCollection()
        {
        }

        /// <summary>
        /// Whether the packet carries an extension of <paramref name="extensionType"/>.
        /// </summary>
        public bool Contains(Type extensionType)
        {
            return _items.Exists(extensionType.IsInstanceOfType);
        }

        internal void Add(object extension)
        {
            _items.Add(extension);
        }

        internal void Clear()
        {
            _items.Clear();
        }
    }
}
