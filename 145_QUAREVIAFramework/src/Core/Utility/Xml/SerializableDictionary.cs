using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace QUAREVIA.Framework.Core.Utility.Xml
{
    /// <summary>
    /// A dictionary that <see cref="XmlSerializer"/> can write and read, as
    /// <c>&lt;item&gt;&lt;key&gt;…&lt;/key&gt;&lt;value&gt;…&lt;/value&gt;&lt;/item&gt;</c> elements.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>Creates an empty dictionary.</summary>
        public SerializableDictionary()
        {
        }

        /// <summary>Creates an empty dictionary that compares keys with <paramref name="comparer"/>.</summary>
        public SerializableDictionary(IEqualityComparer<TKey> comparer)
            : base(comparer)
        {
        }

        /// <summary>Creates a copy of <paramref name="dictionary"/> that compares keys with <paramref name="comparer"/>.</summary>
        public SerializableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
            : base(dictionary, comparer)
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
