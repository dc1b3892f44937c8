using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace QUAREVIA.Framework.Core.Utility.Xml
{
    /// <summary>
    /// A sorted list that <see cref="XmlSerializer"/> can write and read, as
    /// <c>&lt;item&gt;&lt;key&gt;…&lt;/key&gt;&lt;value&gt;…&lt;/value&gt;&lt;/item&gt;</c> elements.
    /// </summary>
    [XmlRoot("sortedList")]
    public class SerializableSortedList<TKey, TValue> : SortedList<TKey, TValue>, IXmlSerializable
    {
        /// <summary>Creates an empty list.</summary>
        public SerializableSortedList()
        {
        }

        /// <summary>Creates an empty list that orders keys with <paramref name="comparer"/>.</summary>
        public SerializableSortedList(IComparer<TKey> comparer)
            : base(comparer)
        {
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            foreach (KeyValuePair<TKey, TValue> item in XmlItemSerializer<TKey, TValue>.Read(reader))
            {
                Add(item.Key, item.Value);
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            XmlItemSerializer<TKey, TValue>.Write(writer, this);
        }
    }
}
